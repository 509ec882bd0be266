/*
 * Holds shared model objects as static properties and applies the configured language as the UI
 * culture. Engine and PTEngine are created on first read; Config and Lang are created when the
 * class initializes. AppRefresh reads Config.Language, sets the UI culture, then calls
 * Lang.Refresh.
 */
namespace SmartBoard.Model
{
    public static class Common
    {
        private static EngineModel _engine = null;
        public static EngineModel Engine 
        {
            get 
            {
                // Created on first access and reused on every later read.
                if (_engine == null)
                {
                    _engine = new EngineModel();
                }
                return _engine;    
            }
        }

        private static ConfigModel _config = new ConfigModel();
        public static ConfigModel Config { get { return _config; } }

        private static LangModel _lang = new LangModel();
        public static LangModel Lang { get { return _lang; } }

        private static PTEngineModel _ptEngine = null;
        public static PTEngineModel PTEngine
        {
            get
            {
                if (_ptEngine == null)
                {
                    _ptEngine = new PTEngineModel();
                }
                return _ptEngine;
            }
        }

        public static void AppRefresh()
        {
            // Korean is the default; any other Language value, including null or "english" in
            // lower case, keeps ko-KR because the comparisons are exact.
            System.Globalization.CultureInfo cul = new System.Globalization.CultureInfo("ko-KR");

            if (Config.Language == "English")
            {
                cul = new System.Globalization.CultureInfo("en-US");
            }
            else if (Config.Language == "Japanese")
            {
                cul = new System.Globalization.CultureInfo("ja-JP");
            }
            else if (Config.Language == "Spanish")
            {
                cul = new System.Globalization.CultureInfo("es-ES");
            }
            else if (Config.Language == "Chinese")
            {
                cul = new System.Globalization.CultureInfo("zh-CN");
            }
            // CurrentDispatcher belongs to the calling thread, so only that thread's UI culture
            // changes, and it changes before Lang.Refresh runs.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Thread.CurrentUICulture = cul;
            Lang.Refresh();
        }
    }
}
