using System.Diagnostics;

namespace INFRA.MSAutomation
{
    /// <summary>
    /// The ribbons of the three programs share one layout. GetPenRibbonTabElement starts at the
    /// first element named "Ribbon" (the ribbon tool bar) and goes down the control view: the
    /// work pane, the NUI pane, the NetUI window, the ribbon root (kept as the main ribbon root
    /// for the pin button) and its first child, from which "Ribbon Tabs" is sought among the
    /// next siblings.
    /// </summary>
    public class PowerPointWrapper : OfficeBaseWrapper
    {
        public PowerPointWrapper(Process appProcess)
        {
            ProcessObject = appProcess;
            _appType = E_APP_TYPE.POWERPOINT | GetAppVersion(appProcess);
            _RibbonTabs_Navi_Map = new E_T_NAVI[] { E_T_NAVI.FC, E_T_NAVI.FC, E_T_NAVI.FC, E_T_NAVI.FC, E_T_NAVI.FC };
        }
    }

    public class WordWrapper : OfficeBaseWrapper
    {
        public WordWrapper(Process appProcess)
        {
            ProcessObject = appProcess;
            _appType = E_APP_TYPE.WORD | GetAppVersion(appProcess);
            _RibbonTabs_Navi_Map = new E_T_NAVI[] { E_T_NAVI.FC, E_T_NAVI.FC, E_T_NAVI.FC, E_T_NAVI.FC, E_T_NAVI.FC };
        }
    }

    public class ExcelWrapper : OfficeBaseWrapper
    {
        public ExcelWrapper(Process appProcess)
        {
            ProcessObject = appProcess;
            _appType = E_APP_TYPE.EXCEL | GetAppVersion(appProcess);
            _RibbonTabs_Navi_Map = new E_T_NAVI[] { E_T_NAVI.FC, E_T_NAVI.FC, E_T_NAVI.FC, E_T_NAVI.FC, E_T_NAVI.FC };
        }
    }
}
