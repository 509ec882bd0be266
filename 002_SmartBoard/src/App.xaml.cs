/*
 * Runs the application as a single instance: a named mutex detects an already running copy, which
 * this copy notifies through a registered window message before shutting down; otherwise startup
 * continues, showing the splash window unless started with /b.
 */
using System.Linq;
using System.Threading;
using System.Windows;
using SmartBoard.Common;
using static SmartBoard.Model.Common;
using SmartBoard.UI;

namespace SmartBoard
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App
    {
        public static SplashWindow SplashWindow = new SplashWindow();
        private static Mutex _mutex = null;
        public static uint Message = 0;
        protected override void OnStartup(StartupEventArgs e)
        {
            if (e.Args.Count() > 0 && e.Args[0] == "/b")
            {
                Engine.IsBackgroundStart = true;
            }
            // Registering the same name in every copy yields the same message number, so both
            // processes agree on it.
            Message = Utils.RegisterWindowMessage("SmartBoard");
            bool createNew;
            _mutex = new Mutex(true, "SmartBoard", out createNew);
            if (!createNew)
            {
                // 0xFFFF is HWND_BROADCAST, so every top-level window, including the running
                // copy's, receives Message.
                Utils.PostMessage((System.IntPtr) 0xFFFF, Message, 0, 100);
                Application.Current.Dispatcher.InvokeShutdown();
            }
            else
            {
                if (!Engine.IsBackgroundStart)
                {
                    SplashWindow.Show();
                }
                base.OnStartup(e);
            }
        }
    }
}
