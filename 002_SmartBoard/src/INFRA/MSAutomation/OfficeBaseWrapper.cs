/*
 * Drives the Office ribbon through UI Automation so the ink tool and ink color can be picked from
 * outside the app. ConnectApp builds a PowerPoint, Excel, Word or slide-show wrapper from a
 * process or from active-window info. InquiryUIAutomation finds the app window, follows the steps
 * in _RibbonTabs_Navi_Map, learns the UI language from the tab container's name and caches the pen
 * tab. SelectDrawType and SelectColor then reuse the cached elements. They walk the tree again
 * whenever an element has gone stale, and fall back to SendKeys when a color cell cannot be
 * selected. Every localized name check depends on UiDisplayLanguage, so the ribbon scan must run
 * before any lookup.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Automation;
using SmartBoard.Common;
using ExtendedInkCanvas.Common;

namespace INFRA.MSAutomation
{
    /// <summary>
    /// The flags in _appType combine an app kind and a version, so every check masks with &amp;
    /// rather than testing for equality. ConnectApp builds a separate object and returns it, and
    /// leaves this instance's element cache as it is.
    /// </summary>
    public class OfficeBaseWrapper : IOffice, IDisposable
    {
        #region Member Declare
        /// <summary>
        /// Resource에 ID가 존재하지 있을때 사용되는 기본 값 (펜툴바 버튼 명 ("펜")
        /// </summary>
        private const int _DefaultPenTabIndex = 2; 
        /// <summary>
        /// The live Office process. Every handle or id lookup first checks that it still exists and
        /// gives zero when it does not.
        /// </summary>
        private Process _connectedProcessObject;
        /// <summary>
        /// Lets Dispose clear the references only once, whether it is reached from Dispose() or
        /// from the finalizer.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Control-view walker built by InitAutomationProcess. It is null until then and is passed
        /// by ref into every navigation helper.
        /// </summary>
        protected TreeWalker _treeWalker;
        private SelectionItemPattern _penTabinvoke;
        /// <summary>
        /// Indexed by the integer value of E_DRAW_TYPE. GetPenWriteTools fills it with three
        /// elements taken in order from the pen group, and UpdateMS365DrawTool patches slots 0 and
        /// 1 for 365.
        /// </summary>
        private AutomationElement[] _drawTypeTools;

        /// <summary>
        /// The element reached one step before the end of the navigation map. OnPinTheRibbon
        /// searches under it for the pin control.
        /// </summary>
        protected AutomationElement _oMainRootRibbon;
        /// <summary>
        /// The ribbon tab that holds the drawing tools. A non-null value is what makes
        /// InitAutomationProcess report success.
        /// </summary>
        protected AutomationElement _oPenTab;
        /// <summary>
        /// Only searched for when the app flags include POWERPOINT.
        /// </summary>
        protected AutomationElement _oSlideShowTab;
        /// <summary>
        /// The container of all ribbon tabs. Its name is also what fixes UiDisplayLanguage.
        /// </summary>
        protected AutomationElement _oRibbonMenuTabs;
        protected AutomationElement _oLowerRibbon;
        protected AutomationElement _oMinimizeRibbon;

        protected E_APP_TYPE _appType;
        /// <summary>
        /// The walker steps from the first element named "Ribbon" down to the level where the tab
        /// container is searched. Its Length is read directly, so it has to be set before
        /// InquiryUIAutomation runs.
        /// </summary>
        protected E_T_NAVI[] _RibbonTabs_Navi_Map;
        /// <summary>
        /// The last wrapper built by CreateWrapperObject. It is cleared at the start of each build,
        /// so a failed build returns null instead of an older wrapper.
        /// </summary>
        protected IOffice _OfficeBaseAppObject;
        /// <summary>
        /// Recognises the tab container by its localized name and, as a side effect, sets
        /// UiDisplayLanguage from the name that matched. An unrecognised name leaves the language
        /// unchanged and returns false. All later localized lookups use the language set here.
        /// </summary>
        protected virtual bool isRibbonMenuTab(AutomationElement a_oElement)
        {
            if (DebugUtil.IS_TRUE(a_oElement != null, "isRibbonMenuTab is null"))
            {
                switch (a_oElement.Current.Name)
                {
                    case "리본 메뉴 탭":
                        UiDisplayLanguage = E_UI_DISPLAY_LANGUAGE.UI_DISP_LAN_KO_KR;
                        break;
                    case "Ribbon Tabs":
                        UiDisplayLanguage = E_UI_DISPLAY_LANGUAGE.UI_DISP_LAN_EN_US;
                        break;
                    case "リボン タブ":
                        UiDisplayLanguage = E_UI_DISPLAY_LANGUAGE.UI_DISP_LAN_JA_JP;
                        break;
                    case "Fichas de la cinta de opciones":
                        UiDisplayLanguage = E_UI_DISPLAY_LANGUAGE.UI_DISP_LAN_ES_ES;
                        break;
                    case "功能区选项卡":
                        UiDisplayLanguage = E_UI_DISPLAY_LANGUAGE.UI_DISP_LAN_ZH_CN;
                        break;
                    default:
                        return false;
                }
                // True unless the setter rejected the value and stored the unknown language.
                return UiDisplayLanguage != E_UI_DISPLAY_LANGUAGE.UI_DISP_UNKNOWN_LAN ? true : false;
            }
            return false;
        }

        #region _MsUiLanResource Resource Key for Name Property
        /// <summary> Resource Key for Name Property </summary>
        private System.Collections.Generic.Dictionary<string, string[]> _MsUiLanResource =
            new System.Collections.Generic.Dictionary<string, string[]>() {
                { "리본 메뉴 탭" ,      new string[]{ "리본 메뉴 탭",         "Ribbon Tabs",          "リボン タブ",           "Fichas de la cinta de opciones",  "功能区选项卡" }  },
                { "아래쪽 리본 메뉴",   new string[]{ "아래쪽 리본 메뉴",     "Lower Ribbon",         "下リボン",              "Cinta de opciones inferior",      "下层功能区" }    },
                { "펜",                 new string[]{ "펜",                   "Pens",                 "ペン",                  "Plumas",                          "笔" }            },
                { "리본 메뉴 고정",     new string[]{ "리본 메뉴 고정",       "Pin the ribbon",       "リボンの固定",          "Anclar la cinta de opciones",     "固定功能区" }    },
                { "슬라이드 쇼",        new string[]{ "슬라이드 쇼",          "SLIDE SHOW",           "スライド ショー",       "Presentación con diapositivas",   "幻灯片放映"}     },
                { "발표자 도구 사용",   new string[]{ "발표자 도구 사용",     "Use Presenter View",   "発表者ツールを使用する", "Usar vista Moderador",            "使用演示者视图"} },
                { "리본 메뉴 고정-2010",new string[]{ "리본 메뉴 고정",       "Minimize the Ribbon",  "リボンの固定",          "Anclar la cinta de opciones",     "固定功能区" }    },
                { "그리기",             new string[]{ "그리기",               "",                     "",                      "",                                "" }  },
                { "펜Color",            new string[]{ "펜",                   "",                     "",                      "",                                "" }  },
                { "형광펜Color",        new string[]{ "형광펜",               "",                     "",                      "",                                "" }  },
                { "발표자 보기 사용",   new string[]{ "발표자 보기 사용",     "",                     "",                      "",                                "" }  },
            };
        #endregion

        /// <summary>
        /// Exact, case-sensitive match against the localized lower-ribbon name. CheckPenPracticable
        /// uses it to find the pane beside the tab container.
        /// </summary>
        protected virtual bool isLowerRibbon(AutomationElement a_oElement)
        {
            if (DebugUtil.IS_TRUE(a_oElement != null, "isLowerRibbon is null"))
            {
                if (a_oElement.Current.Name == GetUiResourceStr("아래쪽 리본 메뉴", UiDisplayLanguage))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Exact match of a tab's name against the localized pen tab name, such as "Pens" in the
        /// English column.
        /// </summary>
        protected virtual bool isPenName(AutomationElement a_oElement)
        {
            if (DebugUtil.IS_TRUE(a_oElement != null, "isPenName is null"))
            {
                if (a_oElement.Current.Name == GetUiResourceStr("펜", UiDisplayLanguage))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Matches the tab against the "그리기" row, which has a name only in its first column.
        /// GetPenRibbonTabElement treats a match as the 365 drawing tab.
        /// </summary>
        protected virtual bool isPenNameFor365(AutomationElement a_oElement)
        {
            if (DebugUtil.IS_TRUE(a_oElement != null, "isPenNameFor365 is null"))
            {
                if (a_oElement.Current.Name == GetUiResourceStr("그리기", UiDisplayLanguage))
                {
                    return true;
                }
            }
            return false;
        }
        protected virtual bool isSlideShowTab(AutomationElement a_oElement)
        {
            if (DebugUtil.IS_TRUE(a_oElement != null, "isSlideTab is null"))
            {
                // Both names are upper-cased before comparing, so the mixed-case entries, such as
                // the Spanish one, match as well as "SLIDE SHOW".
                string strName = a_oElement.Current.Name.ToUpper();
                if (strName == GetUiResourceStr("슬라이드 쇼", UiDisplayLanguage).ToUpper())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Classifies a tool by the text before its first colon. A name without a colon, or one
        /// that starts with a colon, leaves the prefix empty. For example, a tool named "형광펜: 노랑"
        /// gives "형광펜" and so HIGHLIGHTER. Returns UNKNOWN when neither row matches.
        /// </summary>
        protected virtual E_DRAW_TYPE isPenOrHighlighterTool(AutomationElement a_oElement)
        {
            E_DRAW_TYPE oDrawType = E_DRAW_TYPE.UNKNOWN;
            if (DebugUtil.IS_TRUE(a_oElement != null, "isPenOrHighlighterTool is null"))
            {
                int index = a_oElement.Current.Name.IndexOf(':');
                string name = "";
                if (index > 0)
                {
                    name = a_oElement.Current.Name.Substring(0, index);
                }
                if (name == GetUiResourceStr("펜Color", UiDisplayLanguage))
                {
                    return E_DRAW_TYPE.PEN;
                }
                else if (name == GetUiResourceStr("형광펜Color", UiDisplayLanguage))
                {
                    return E_DRAW_TYPE.HIGHLIGHTER;
                }
            }
            return oDrawType;
        }
        /// <summary>
        /// Slot 0 is the element opened to choose a color, and slot 1 is its next sibling. For 365,
        /// SelectDrawType stores the chosen tool itself in slot 0.
        /// </summary>
        private AutomationElement[] _colorPickerAndThickness = new AutomationElement[2];
        /// <summary>
        /// Starts as the unknown language, so every localized lookup reports and returns an empty
        /// string until isRibbonMenuTab recognises the container.
        /// </summary>
        private E_UI_DISPLAY_LANGUAGE _eUiDisplayLanguage = E_UI_DISPLAY_LANGUAGE.UI_DISP_UNKNOWN_LAN;
        #endregion

        #region Constructor / Destructor
        public OfficeBaseWrapper()
        {

        }
        /// <summary>
        /// The finalizer path runs the same reference clearing with disposing set to false.
        /// </summary>
        ~OfficeBaseWrapper()
        {
            Dispose(false);
        }
        #endregion Constructor / Destructor

        #region Base Utility Function
        /// <summary>
        /// True only for a non-null process that has not exited.
        /// </summary>
        protected bool IsProcessObject(Process appProcess)
        {
            return appProcess != null && appProcess != null && !appProcess.HasExited ? true : false;
        }

        /// <summary>
        /// Maps the first two characters of the main module's product version to a version flag.
        /// For example, "16.0.1234.1000" gives "16" and so V2016; "14" and "15" give V2010 and
        /// V2013. Any other prefix asserts and returns UNKNOWN.
        /// </summary>
        protected E_APP_TYPE GetAppVersion(Process appProcess)
        {
            if (!IsProcessObject(appProcess))
            {
                return E_APP_TYPE.UNKNOWN;
            }

            string version = String.Empty;
            string ProductName = String.Empty;
            version = appProcess.MainModule.FileVersionInfo.ProductVersion;
            ProductName = appProcess.MainModule.FileVersionInfo.ProductName;
            switch(version.Substring(0, 2))
            {
                case "14":
                    return E_APP_TYPE.V2010;
                case "15":
                    return E_APP_TYPE.V2013;
                case "16":
                    return E_APP_TYPE.V2016;
                default:
                    break;
            }

            DebugUtil.ASSERT(false, "CheckAppType Unknown Version [" + version + "] ProductName [" + ProductName + "]");

            return E_APP_TYPE.UNKNOWN;
        }
        /// <summary>
        /// Replaces the V2016 flag with V365 when V365 is asked for, and keeps the app-kind flags.
        /// The XOR clears V2016 only because the test has just proved it set. After one switch
        /// V2016 is gone, so later calls return false, and the 365 tab match in
        /// GetPenRibbonTabElement can fire at most once per wrapper.
        /// </summary>
        protected bool ChangeAppVersion(E_APP_TYPE eVersion)
        {          
            if ((AppType & E_APP_TYPE.V2016) == E_APP_TYPE.V2016 && (eVersion & E_APP_TYPE.V365) == E_APP_TYPE.V365 )
            {
                _appType = _appType ^ E_APP_TYPE.V2016;
                _appType = _appType | E_APP_TYPE.V365;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives the main module's FileDescription, or an empty string when the process is gone or
        /// its version prefix is not recognised. CreateWrapperObject compares the result with the
        /// Office product names.
        /// </summary>
        protected string GetAppDescription(Process appProcess)
        {
            return GetAppVersion(appProcess) != E_APP_TYPE.UNKNOWN ? appProcess.MainModule.FileVersionInfo.FileDescription : "";
        }
        /// <summary>
        /// With an ActiveWinInfo, the window type decides which wrapper is built, and only this
        /// path can build a slide-show wrapper. With a bare Process, the file description decides,
        /// compared without regard to case. Any other object, a dead process or an unmatched type
        /// leaves the result null.
        /// </summary>
        private IOffice CreateWrapperObject(object oObject)
        {
            _OfficeBaseAppObject = null;
            if (oObject is ActiveWinInfo)
            {
                ActiveWinInfo activeWinInfo = oObject as ActiveWinInfo;
                if (IsProcessObject(activeWinInfo.activeProcessObj))
                {
                    switch (activeWinInfo.type)
                    {
                        case ACTIVEWINDOWTYPE.WINTYPE_POWERPOINT:
                            _OfficeBaseAppObject = new PowerPointWrapper(activeWinInfo.activeProcessObj);
                            break;
                        case ACTIVEWINDOWTYPE.WINTYPE_EXCEL:
                            _OfficeBaseAppObject = new ExcelWrapper(activeWinInfo.activeProcessObj);
                            break;
                        case ACTIVEWINDOWTYPE.WINTYPE_WORD:
                            _OfficeBaseAppObject = new WordWrapper(activeWinInfo.activeProcessObj);
                            break;
                        case ACTIVEWINDOWTYPE.WINTYPE_SLIDESHOW:
                            _OfficeBaseAppObject = new SlideShowWrapper(activeWinInfo);
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (oObject is Process)
            {
                Process appProcess = oObject as Process;
                if (IsProcessObject(appProcess))
                {
                    if (GetAppDescription(appProcess).Equals("Microsoft PowerPoint", StringComparison.OrdinalIgnoreCase))
                    {
                        _OfficeBaseAppObject = new PowerPointWrapper(appProcess);
                    }
                    else if (GetAppDescription(appProcess).Equals("Microsoft Word", StringComparison.OrdinalIgnoreCase))
                    {
                        _OfficeBaseAppObject = new WordWrapper(appProcess);
                    }
                    else if (GetAppDescription(appProcess).Equals("Microsoft Excel", StringComparison.OrdinalIgnoreCase))
                    {
                        _OfficeBaseAppObject = new ExcelWrapper(appProcess);
                    }
                }
            }

            // The field was cleared at the top, so this reports a failed build and returns null.
            return DebugUtil.IS_TRUE(_OfficeBaseAppObject != null, "CreateWrapperObject Fail") ? _OfficeBaseAppObject : null;
        }

        protected Process ProcessObject { get { return _connectedProcessObject; } set { if (value != null) _connectedProcessObject = value; else _connectedProcessObject = null; } }
        #endregion Base Utility Function        

        #region Common Return Value
        /// <summary>
        /// The setter ignores its value, so _appType changes only through the field itself or
        /// through ChangeAppVersion.
        /// </summary>
        public E_APP_TYPE AppType { get { return _appType; } set { } }
        #endregion Common Return Value

        #region Override Function : DebugMode
        protected void AE_INFO_DEBUG(AutomationElement a_oElement, string a_strFunc)
        {

        }
        #endregion Override Function : DebugMode

        #region IOffice Interface Function
        /// <summary>
        /// Returns the wrapper built for appObject, or null, instead of this instance.
        /// </summary>
        public virtual IOffice ConnectApp(object appObject)
        {
            return CreateWrapperObject(appObject);
        }

        /// <summary>
        /// Zero when there is no live process. MainWindowHandle can also be zero for a process
        /// without a main window.
        /// </summary>
        public virtual IntPtr GetNativeWindowHandle()
        {
            return IsProcessObject(ProcessObject) == true ? ProcessObject.MainWindowHandle : IntPtr.Zero;            
        }
        /// <summary>
        /// Zero when there is no live process. The setter ignores its value.
        /// </summary>
        public int OfficeProcessID { get { return IsProcessObject(_connectedProcessObject) == true ? _connectedProcessObject.Id : 0; } set { } }

        /// <summary>
        /// A handle of 0 means the connected process's main window. If that is also zero,
        /// InitAutomationProcess rejects it and returns false. Each call rebuilds _treeWalker and
        /// _oPenTab.
        /// </summary>
        public virtual bool InquiryUIAutomation(int nativeWindowHandle = 0)
        {
            if (nativeWindowHandle == 0 && GetNativeWindowHandle() != IntPtr.Zero)
            {
                nativeWindowHandle = GetNativeWindowHandle().ToInt32();
            }

            return InitAutomationProcess(nativeWindowHandle);
        }

        /// <summary>
        /// Makes sure the cached tool for eDrawType is live and then selects it. A missing cache or
        /// a stale pen tab triggers a full ribbon scan followed by reselecting the pen tab, which
        /// refills _drawTypeTools. A stale tool on a live tab only triggers reselecting the tab.
        /// Returns true only when the tool's pattern ran.
        /// </summary>
        public virtual bool SelectDrawType(E_DRAW_TYPE eDrawType)
        {
            // The range 0 to 2 matches the three slots of _drawTypeTools.
            if (DebugUtil.IS_TRUE((int)eDrawType > -1 && (int)eDrawType < 3, "[Error]SelectDrawType eDrawType Range Over") == true)
            {
                bool bAvailableCheck = false;
                // The assignment inside the condition runs only when the cache and tab tests
                // before it pass, so bAvailableCheck can stay false without a liveness probe.
                if (_drawTypeTools == null || _drawTypeTools[((int)eDrawType)] == null || _oPenTab == null || (bAvailableCheck = isAvailableElementCheck(_oPenTab, "_oPenTab Available Check")) == false)
                {
                    bAvailableCheck = InquiryUIAutomation();
                    if (_oPenTab != null && SelectPenTab(_oPenTab) != null)
                    {
                        bAvailableCheck = true;
                    }
                }
                if (_drawTypeTools != null && _drawTypeTools[((int)eDrawType)] != null)
                {
                    // A tool can go stale even while the tab is live. Reselecting the tab
                    // refreshes the array before the element is read again at the toggle.
                    bAvailableCheck = isAvailableElementCheck(_drawTypeTools[((int)eDrawType)], "_drawTypeTools Available Check");
                    if (bAvailableCheck == false && _oPenTab != null && SelectPenTab(_oPenTab) != null)
                    {
                        bAvailableCheck = true;
                    }
                    if (bAvailableCheck && SelectDrawTypeToggle(_drawTypeTools[((int)eDrawType)]) == true)
                    {
                        // For 365 the selected tool also opens the color gallery, so it becomes
                        // the picker that SelectColor uses.
                        if ((E_APP_TYPE.V365 & AppType) == E_APP_TYPE.V365)
                        {
                            _colorPickerAndThickness[0] = _drawTypeTools[((int)eDrawType)];
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        public virtual bool SelectColor(PEN_COLOR_TYPE eColorType)
        {
            // Both ends are exclusive, so COLOR_NONE and COLOR_MAX are rejected.
            if (DebugUtil.IS_TRUE(eColorType > PEN_COLOR_TYPE.COLOR_NONE && eColorType < PEN_COLOR_TYPE.COLOR_MAX, "[Error]SelectColor eColorType Range Over"))
            {
                int startTick = Environment.TickCount;
                return SelectColorPicker(eColorType);
            }
            return false;
        }

        /// <summary>
        /// Brings the app window to the front first, because SendKeys types into whichever window
        /// has focus. The key strings use SendKeys syntax, where "+{F5}" is Shift+F5. SLIDE_SHOW
        /// sends keys only when the app flags include POWERPOINT. The window is focused even when
        /// the action then returns false.
        /// </summary>
        public virtual bool CommandAction(E_ACTION_TYPE eActionType)
        {
            IntPtr hWnd = GetNativeWindowHandle();
            if (hWnd != IntPtr.Zero)
            {
                WINAPI.SetFocus(hWnd);
                WINAPI.SetForegroundWindow(hWnd);
            }
            switch (eActionType)
            {
                case E_ACTION_TYPE.SEND_ARROW:
                    SendKeys.SendWait("{ESC}{ESC}");
                    break;
                case E_ACTION_TYPE.NEXT_PAGE:
                    SendKeys.SendWait("{PgDn}");
                    break;
                case E_ACTION_TYPE.PREV_PAGE:
                    SendKeys.SendWait("{PgUp}");
                    break;
                case E_ACTION_TYPE.SLIDE_SHOW:
                    if ((E_APP_TYPE.POWERPOINT & AppType) == E_APP_TYPE.POWERPOINT)
                    {
                        SendKeys.SendWait("+{F5}");
                    }
                    else
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }
        #endregion IOffice Interface Function

        #region UILanguageResource
        public E_UI_DISPLAY_LANGUAGE UiDisplayLanguage
        {
            get
            {
                return _eUiDisplayLanguage;
            }
            set
            {
                // Values outside 0 to 4 become the unknown language, and with it every
                // GetUiResourceStr call asserts and returns an empty string.
                if ((int)value > -1 && (int)value < 5)
                {
                    _eUiDisplayLanguage = value;
                }
                else
                {
                    _eUiDisplayLanguage = E_UI_DISPLAY_LANGUAGE.UI_DISP_UNKNOWN_LAN;
                }
            }
        }

        /// <summary>
        /// The key picks the row and the language's integer picks the column. An unknown language
        /// or a missing key asserts and returns an empty string.
        /// </summary>
        protected string GetUiResourceStr(string key, E_UI_DISPLAY_LANGUAGE eLang)
        {
            if (DebugUtil.IS_TRUE((eLang != E_UI_DISPLAY_LANGUAGE.UI_DISP_UNKNOWN_LAN), "GetUiResourceStr is Unkonw Language"))
            {
                if (_MsUiLanResource.ContainsKey(key))
                {
                    return _MsUiLanResource[key][((int)eLang)];
                }
            }
            DebugUtil.ASSERT(false, "GetUiResourceStr Key[" + key + "] not found Resource");
            return "";
        }
        #endregion UILanguageResource

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Nothing unmanaged is released. The method drops the process and the cached automation
        /// references, then sets _disposed so that later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this._disposed)
            {
                if (disposing)
                {
                }
                // Note disposing has been done.
                _connectedProcessObject = null;
                _OfficeBaseAppObject = null;
                _treeWalker = null;
                _penTabinvoke = null;
                _drawTypeTools = null;
                _colorPickerAndThickness = null;
                _oPenTab = null;
                _oLowerRibbon = null;

                _disposed = true;
            }
        }
        #endregion IDisposable

        #region Common Elem Expand / Invoke / Select
        /// <summary>
        /// Checks that the picker in slot 0 is live, reselecting the pen tab otherwise, then opens
        /// it and picks a cell. If no cell can be selected, it types a fixed key sequence into the
        /// open gallery. The property-change handler is attached around this sequence and detached
        /// once a result is known.
        /// </summary>
        private bool SelectColorPicker(PEN_COLOR_TYPE eColorType)
        {
            bool bRet = false;
            if (_colorPickerAndThickness != null && eColorType > PEN_COLOR_TYPE.COLOR_NONE && eColorType < PEN_COLOR_TYPE.COLOR_MAX && _colorPickerAndThickness[0] != null)
            {
                bool bAvailableCheck = false;
                bAvailableCheck = isAvailableElementCheck(_colorPickerAndThickness[0], "_colorPickerAndThickness Color Available Check");
                if (bAvailableCheck == false && _oPenTab != null && SelectPenTab(_oPenTab) != null)
                {
                    bAvailableCheck = true;
                }
                if (bAvailableCheck == true)
                {
                    SubscribePropertyChange(_colorPickerAndThickness[0]);
                    // ExecutePattern runs the picker's first supported pattern, so a collapsed
                    // gallery expands or a button is invoked.
                    if (ExecutePattern(_colorPickerAndThickness[0]) != null )
                    {
                        bRet = true;

                        if( (bRet = SelectColorElement(_colorPickerAndThickness[0], eColorType)) == true)
                        {
                            // For 365 the picker is the tool itself. Running its pattern again
                            // reverses the expansion made above when it is an expand/collapse
                            // control.
                            if ((E_APP_TYPE.V365 & AppType) == E_APP_TYPE.V365)
                            {
                                ExecutePattern(_colorPickerAndThickness[0]);
                            }
                        }
                        else
                        {
                            // Keys are in SendKeys syntax and start from the first cell. For
                            // example, "{DOWN 6}{RIGHT 3}{ENTER}" presses Down six times and Right
                            // three times, then Enter. Colors without a sequence leave the result
                            // false.
                            switch (eColorType)
                            {
                                case PEN_COLOR_TYPE.COLOR_WHITE:
                                    SendKeys.SendWait("{HOME}{DOWN 6}{RIGHT 3}{ENTER}");
                                    break;
                                case PEN_COLOR_TYPE.COLOR_BLACK:
                                    SendKeys.SendWait("{HOME}{RIGHT}{ENTER}");
                                    break;
                                case PEN_COLOR_TYPE.COLOR_BLUE:
                                    SendKeys.SendWait("{HOME}{DOWN 6}{LEFT 3}{ENTER}");
                                    break;
                                case PEN_COLOR_TYPE.COLOR_RED:
                                    SendKeys.SendWait("{HOME}{DOWN 6}{RIGHT}{ENTER}");
                                    break;
                                default:
                                    bRet = false;
                                    break;
                            }
                        }
                    }
                    UnsubscribePropertyChange(_colorPickerAndThickness[0]);
                    return bRet;
                }
            }
            return false;
        }
        /// <summary>
        /// Picks a cell by its position among the control elements in the picker's subtree. The
        /// color's enum value minus one picks the table entry. For 365 the table depends on whether
        /// the picker is tool slot 0 or slot 1. Otherwise the first table is used, with one added
        /// under Excel; for example, enum value 1 gives position 69, or 70 under Excel. A 365
        /// picker that matches neither slot leaves the position at -1 and returns false.
        /// </summary>
        private bool SelectColorElement(AutomationElement oColorPicker, PEN_COLOR_TYPE eColorType)
        {
            int[] iColorIndex_Ms2010 = new int[] {  69,6,73,67  };
            int[] iColorIndex_Ms365 = new int[] {  11,23,18,14  };
            int[] iColorIndex_Ms365_e = new int[] { 11, 26, 21, 23 };

            AutomationElementCollection aeColors = null;
            int eIdx = -1;
            if ((E_APP_TYPE.V365 & AppType) == E_APP_TYPE.V365)
            {
                if(_drawTypeTools[0] == oColorPicker)
                {
                    eIdx = iColorIndex_Ms365[(int)eColorType -1];
                }
                else if (_drawTypeTools[1] == oColorPicker)
                {
                    eIdx = iColorIndex_Ms365_e[(int)eColorType -1];
                }
            }
            else
            {
                eIdx = iColorIndex_Ms2010[(int)eColorType -1];
                if ((E_APP_TYPE.EXCEL & AppType) == E_APP_TYPE.EXCEL)
                {
                    eIdx++;
                }
            }
            // TreeScope.Subtree includes the picker itself, so position 0 is the picker. The count
            // reflects the gallery as it is now, after the expansion above.
            aeColors = oColorPicker.FindAll(TreeScope.Subtree, new PropertyCondition(AutomationElement.IsControlElementProperty, true));
            // The position must fall inside the collection; otherwise nothing is selected and the
            // caller takes its keystroke fallback.
            if (eIdx >= 0 && aeColors.Count > eIdx)
            {
                if (SelectElement(aeColors[eIdx]) == null)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Probes whether the element is still there by reading a current property. A vanished
        /// element throws ElementNotAvailableException, which is reported and turned into false.
        /// Other exceptions are not caught.
        /// </summary>
        protected bool isAvailableElementCheck(AutomationElement oElement, string strMsg = "")
        {
            bool bRet = false;
            if (oElement != null)
            {
                try
                {
                    var oItemStatus = oElement.Current.ItemStatus;
                    bRet = true;
                }
                catch (ElementNotAvailableException ex)
                {
                    DebugUtil.ASSERT(bRet, "isAvailableElementCheck Exception:" + (strMsg != null ? strMsg : ex.StackTrace));
                }
            }
            return bRet;
        }

        /// <summary>
        /// Takes one step of a walk in the control view. Returns null for null input or an unknown
        /// step, and a null result is what ends every sibling scan. The ref parameters are only
        /// read.
        /// </summary>
        protected AutomationElement OnNaviTreeWalker(E_T_NAVI a_eNavi, ref AutomationElement a_oElement, ref TreeWalker
            a_otreeWalker)
        {
            if (DebugUtil.IS_FAILE((a_oElement == null || a_otreeWalker == null), "OnNaviTreeWalker Param is null"))
            {
                return null;
            }

            switch (a_eNavi)
            {
                case E_T_NAVI.FC:
                    return a_otreeWalker.GetFirstChild(a_oElement);
                case E_T_NAVI.LC:
                    return a_otreeWalker.GetLastChild(a_oElement);
                case E_T_NAVI.NS:
                    return a_otreeWalker.GetNextSibling(a_oElement);
                case E_T_NAVI.PS:
                    return a_otreeWalker.GetPreviousSibling(a_oElement);
                case E_T_NAVI.PA:
                    return a_otreeWalker.GetParent(a_oElement);
                default:
                    DebugUtil.IS_TRUE(false, "OnNaviTreeWalker Unknown Enum");
                    return null;
            }
        }

        /// <summary>
        /// Searches the whole desktop subtree for the element with the given native handle, then
        /// walks from it to the pen tab. Success means a pen tab element was found, not that it is
        /// selected.
        /// </summary>
        private bool InitAutomationProcess(int nativeWindowdHadle)
        {
            if (DebugUtil.IS_FAILE(nativeWindowdHadle == 0, "InitAutomationProcess nativeWindowdHadle Zero"))
            {
                return false;
            }
            
            E_T_NAVI[] oRibbonMap = _RibbonTabs_Navi_Map;
            AutomationElement oTreeRoot = AutomationElement.RootElement;
            
            var foundOffice = oTreeRoot.FindFirst(
                                        System.Windows.Automation.TreeScope.Subtree,
                                        new PropertyCondition(AutomationElement.NativeWindowHandleProperty , nativeWindowdHadle));
            if (foundOffice == null)
            {
                return false;
            }
            // Control view only, so every step of the navigation map counts control elements and
            // skips the rest.
            _treeWalker = new TreeWalker(new PropertyCondition(AutomationElement.IsControlElementProperty, true));
            if (_treeWalker != null)
            {
                _oPenTab = GetPenRibbonTabElement(foundOffice, oRibbonMap, ref _treeWalker);
                if (_oPenTab != null)
                {
                    return true;
                }
            }

            return false;
        }

        protected void OnShowErrorMsgBox(string strErrorID)
        {
            SmartBoard.Common.Utils.MessageBox(string.Format(SmartBoard.Model.Common.Lang.StringData[strErrorID], Environment.NewLine), System.Windows.MessageBoxButton.OK, null);
        }

        /// <summary>
        /// Works in three phases. It follows the navigation map from the first element named
        /// "Ribbon", a literal that is not localized. It then scans that level's siblings for the
        /// tab container, which also sets the language. Last, it scans the container's tabs. For
        /// PowerPoint the tab scan runs to the end so the slide show tab is captured too, and a
        /// later pen match replaces an earlier one; for other apps the first match stops it.
        /// </summary>
        private AutomationElement GetPenRibbonTabElement(AutomationElement oRootElement,
            E_T_NAVI[] eRibbonMap, ref TreeWalker treeWalker)
        {
            var count = eRibbonMap.Length;

            var oElement = oRootElement.FindFirst(TreeScope.Subtree, new PropertyCondition(AutomationElement.NameProperty, "Ribbon"));
            AutomationElement oPenTab = null;
            AutomationElement oBackupPenTab = null;

            bool bFindSlideShow = false;
            if ((E_APP_TYPE.POWERPOINT & AppType) == E_APP_TYPE.POWERPOINT)
            {
                bFindSlideShow = true;
            }
            for (int i = 0; i < count; i++)
            {
                AE_INFO_DEBUG(oElement, "Find:Home Tab Step[" + eRibbonMap[i] +"]");
                oElement = OnNaviTreeWalker(eRibbonMap[i], ref oElement, ref treeWalker);
                // Keeps the element one step before the last. With a four-step map that is the
                // result of step index 2, and with a one-step map nothing is stored.
                if (i == count - 2)
                {
                    _oMainRootRibbon = oElement;
                }
            }

            AE_INFO_DEBUG(oElement, "Find:Ribbon Tabs");
            // A container found by an earlier scan must not stand in for one this scan misses.
            _oRibbonMenuTabs = null;
            // Each element is checked before moving on, so the map's end point can itself be the
            // container. A null from a failed map step ends the loop at once.
            do
            {
                if (isRibbonMenuTab(oElement))
                {
                    _oRibbonMenuTabs = oElement;
                    break;
                }

                oElement = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker);
                AE_INFO_DEBUG(oElement, "Find:Ribbon Tabs");
            } while ((oElement) != null);

            if (DebugUtil.IS_FAILE(_oRibbonMenuTabs == null, "Ribbon Menu Tabs not found"))
            {
                OnShowErrorMsgBox("ERROR_RibbonMenuTabsNotFound");
                return null;
            }

            // The language is known from here on, so the tab name checks below use the right
            // column.
            oElement = OnNaviTreeWalker(E_T_NAVI.FC, ref _oRibbonMenuTabs, ref treeWalker);
            AE_INFO_DEBUG(oElement, "Find:Home Tab");
            int nIndex = 0;

            do
            {
                // The 365 test succeeds only while the version flag is still V2016, and succeeding
                // switches it to V365. After that only the plain pen name can match.
                if(isPenName(oElement) || ChangeAppVersion(isPenNameFor365(oElement) ? E_APP_TYPE.V365: E_APP_TYPE.UNKNOWN))
                {
                    oPenTab = oElement;
                    if (bFindSlideShow == false)
                    {
                        break;
                    }
                }
                if (bFindSlideShow && isSlideShowTab(oElement))
                {
                    _oSlideShowTab = oElement;
                }
                if (nIndex == _DefaultPenTabIndex )
                {
                    oBackupPenTab = oElement;
                }
                
                oElement = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker);
                AE_INFO_DEBUG(oElement, "Find:Pen Tab");
            } while ((oElement) != null);

            // When no tab matched, the error box is shown and the backup element is returned; it
            // may be null.
            if (DebugUtil.IS_FAILE(oPenTab == null, "Pen Tab not found"))
            {
                OnShowErrorMsgBox("ERROR_PenTabNotFound");
                oPenTab = oBackupPenTab;
            }

            return oPenTab;
        }

        /// <summary>
        /// Searches anywhere under the given element for the pin control by its localized name,
        /// using the separate row for 2010. It toggles only a control that is On, and returns true
        /// only in that case.
        /// </summary>
        protected bool OnPinTheRibbon(AutomationElement oElement)
        {
            if (DebugUtil.IS_FAILE(oElement == null, "OnPinTheRibbon oElement is null"))
            {
                return false;
            }

            string strPinTheRibbonResource = "리본 메뉴 고정";
            if ((E_APP_TYPE.V2010 & AppType) == E_APP_TYPE.V2010)
            {
                strPinTheRibbonResource += "-2010";
            }

            // The element parameter is reused for the search result, so a null result ends the
            // method with false.
            oElement = oElement.FindFirst(TreeScope.Subtree, new PropertyCondition(AutomationElement.NameProperty, GetUiResourceStr(strPinTheRibbonResource, UiDisplayLanguage)));
            if (oElement != null)
            {
                if (DebugUtil.IS_TRUE(GetAvailablePattern(oElement, "TogglePatternIdentifiers.Pattern") != null, "OnPinTheRibbon GetAvailablePattern is null"))
                {
                    var togglePattern = oElement.GetCurrentPattern(TogglePattern.Pattern) as TogglePattern;
                    if (togglePattern != null)
                    {
                        if (togglePattern.Current.ToggleState == ToggleState.On)
                        {
                            togglePattern.Toggle();
                            return true;
                        }
                    }
                }
            }            
            return false;
        }

        /// <summary>
        /// Pinning goes through _oMainRootRibbon, so GetPenRibbonTabElement must have run first;
        /// with a null there the pin step reports and does nothing.
        /// </summary>
        protected virtual SelectionItemPattern SelectRibbonTab(AutomationElement a_oRibbonTab)
        {
            if (DebugUtil.IS_FAILE(a_oRibbonTab == null, "SelectRibbonTab oRibbonTab is null"))
            {
                return null;
            }

            SubscribePropertyChange(a_oRibbonTab);

            // The cast yields null unless the pattern that ran was SelectionItem. The pin step
            // runs only after a successful select. The handler goes even when either step throws.
            SelectionItemPattern selectionPattern;
            try
            {
                selectionPattern = SelectElement(a_oRibbonTab) as SelectionItemPattern;
                if (selectionPattern != null)
                {
                    OnPinTheRibbon(_oMainRootRibbon);
                }
            }
            finally
            {
                UnsubscribePropertyChange(a_oRibbonTab);
            }

            return selectionPattern;
        }

        /// <summary>
        /// Selects the tab and checks that the lower ribbon's first pane carries this tab's name,
        /// then rebuilds the tool cache. For 365, the extra tool search patches slots 0 and 1;
        /// otherwise the picker and its sibling are read. Returns null when any step fails, by
        /// which time _drawTypeTools may already hold a new value.
        /// </summary>
        private SelectionItemPattern SelectPenTab(AutomationElement a_oPenTab)
        {
            SelectionItemPattern selectionPattern = SelectRibbonTab(a_oPenTab);
            if (DebugUtil.IS_TRUE(selectionPattern != null, "SelectPenTab SelectionPattern is null"))
            {
                AutomationElement oPen = CheckPenPracticable(_oPenTab, ref _treeWalker);
                if(DebugUtil.IS_TRUE(oPen != null, "CheckPenPracticable Return is null"))
                {
                    // Assigned before UpdateMS365DrawTool runs, because that method writes into
                    // this array.
                    if ((_drawTypeTools = GetPenWriteTools(oPen, ref _treeWalker)) != null)
                    {
                        if((E_APP_TYPE.V365 & AppType) == E_APP_TYPE.V365)
                        {
                            UpdateMS365DrawTool(oPen, ref _treeWalker);
                        }
                        else
                        {
                            _colorPickerAndThickness = GetColorPickerAndThickness(oPen, ref _treeWalker);
                        }
                        return selectionPattern;
                    }
                }
            }            
            return null;
        }
        /// <summary>
        /// Follows a fixed path from the pens pane: first child, next sibling, first child, then
        /// next sibling gives slot 0, and the sibling after it gives slot 1, which may be null. A
        /// missing earlier step returns null.
        /// </summary>
        protected virtual AutomationElement[] GetColorPickerAndThickness(AutomationElement a_oPenRoot, ref TreeWalker treeWalker)
        {
            AutomationElement oElement = a_oPenRoot;
            AutomationElement[] oColorPickerAndThickness = new AutomationElement[2];
            if (oElement != null)
            {
                if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.FC, ref oElement, ref treeWalker)) != null, "GetColorPicker FC Write Check Fail"))
                {
                    if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker)) != null, "GetColorPicker NS Pen Check Fail"))
                    {
                        if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.FC, ref oElement, ref treeWalker)) != null, "GetColorPicker FC Pen Check Fail"))
                        {
                            if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker)) != null, "GetColorPicker NS Color Check Fail"))
                            {
                                oColorPickerAndThickness[0] = oElement;
                                oElement = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker);
                                oColorPickerAndThickness[1] = oElement;
                                return oColorPickerAndThickness;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Walks first child, next sibling, first child from the pens pane to reach a tool group;
        /// the group's next sibling is the color picker. It scans the group's children for tools
        /// whose name prefix marks them as pen or highlighter. For each type still missing, it
        /// opens the picker and types a key, then scans the group again. Found tools overwrite
        /// slots 0 and 1 of _drawTypeTools. Returns the count from the last scan that ran.
        /// </summary>
        protected virtual int UpdateMS365DrawTool(AutomationElement a_oPenRoot, ref TreeWalker treeWalker)
        {
            AutomationElement oElement = a_oPenRoot;
            AutomationElement[] oUnknownTools = new AutomationElement[2];
            int iFindCnt = 0;
            
            if (oElement != null)
            {
                if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.FC, ref oElement, ref treeWalker)) != null, "GetColorPicker FC Write Check Fail"))
                {
                    if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker)) != null, "GetColorPicker NS Pen Check Fail"))
                    {
                        if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.FC, ref oElement, ref treeWalker)) != null, "GetColorPicker FC Pen Check Fail"))
                        {
                            // The call below does not move oElement, so the next first-child step
                            // reads this group's children and not the picker's.
                            AutomationElement oUnknownDrawType = oElement;
                            AutomationElement oColorPicker = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker);

                            oElement = OnNaviTreeWalker(E_T_NAVI.FC, ref oElement, ref treeWalker);

                            E_DRAW_TYPE oDrawType;
                            while (oElement != null)
                            {
                                if ((oDrawType = isPenOrHighlighterTool(oElement)) != E_DRAW_TYPE.UNKNOWN)
                                {
                                    // Only the first tool of each type is kept; the scan stops as
                                    // soon as both types are found.
                                    if (oUnknownTools[(int)oDrawType] == null)
                                    {
                                        oUnknownTools[(int)oDrawType] = oElement;
                                        if (++iFindCnt == 2)
                                        {
                                            break; // Find Pen and Highlighter Tool
                                        }
                                    }
                                }
                                oElement = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker);
                            } // find name is "pen:Color~", "highlighter:Color" in unknown draw typools

                            if (oUnknownTools[0] == null)
                            {
                                SubscribePropertyChange(oColorPicker);

                                if (ExecutePattern(oColorPicker) != null)
                                {
                                    SendKeys.SendWait("p"); // this key is selected pen color
                                }
                                UnsubscribePropertyChange(oColorPicker);
                            }
                            if(oUnknownTools[1] == null)
                            {
                                SubscribePropertyChange(oColorPicker);

                                if (ExecutePattern(oColorPicker) != null)
                                {
                                    SendKeys.SendWait("h"); // this key is selected pen color
                                }
                                UnsubscribePropertyChange(oColorPicker);
                            }
                            // Scans the same group again from its first child after the
                            // keystrokes. The count restarts, so it counts only the slots this
                            // scan fills.
                            if (iFindCnt < 2)
                            {
                                iFindCnt = 0;
                                oElement = OnNaviTreeWalker(E_T_NAVI.FC, ref oUnknownDrawType, ref treeWalker);
                                while (oElement != null)
                                {
                                    if ((oDrawType = isPenOrHighlighterTool(oElement)) != E_DRAW_TYPE.UNKNOWN)
                                    {
                                        if (oUnknownTools[(int)oDrawType] == null)
                                        {
                                            oUnknownTools[(int)oDrawType] = oElement;
                                            if (++iFindCnt == 2)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    oElement = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker);
                                }
                            }
                            // Only found slots overwrite _drawTypeTools. Slots not found keep what
                            // GetPenWriteTools stored.
                            if (oUnknownTools[0] != null)
                            {
                                _drawTypeTools[0] = oUnknownTools[0];
                            }
                            if (oUnknownTools[1] != null)
                            {
                                _drawTypeTools[1] = oUnknownTools[1];
                            }
                        }
                    }
                }
            }
            return iFindCnt;
        }

        /// <summary>
        /// Both this and SelectElement are aliases of ExecutePattern, so the element's first
        /// supported pattern decides whether it expands, toggles, invokes or selects.
        /// </summary>
        protected BasePattern ExpandCollapseElement(AutomationElement a_oElement)
        {
            return ExecutePattern(a_oElement);
        }
        protected BasePattern SelectElement(AutomationElement a_oElement)
        {
            return ExecutePattern(a_oElement);
        }
        /// <summary>
        /// Asks for SelectionItem, but an element without it has its first supported pattern run
        /// instead. Returns true whenever some pattern ran.
        /// </summary>
        private bool SelectDrawTypeToggle(AutomationElement a_oPenTool)
        {
            if (DebugUtil.IS_TRUE(a_oPenTool != null, "SelectDrawTypeToggle a_oPenTool is null"))
            {
                if (ExecutePattern(a_oPenTool, "SelectionItemPatternIdentifiers.Pattern") == null)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the pattern with the given programmatic name, or the first supported pattern
        /// when the name is empty or not found. Returns null for a null element, for an element
        /// with no patterns, or when the element vanished during the query.
        /// </summary>
        protected AutomationPattern GetAvailablePattern(AutomationElement oElement, string patternProgrammaticName = "")
        {
            if (DebugUtil.IS_TRUE(oElement != null, "GetAvailablePattern oElement is null"))
            {
                try
                {
                    AutomationPattern[] oPatterns = null;
                    if (DebugUtil.IS_TRUE((oPatterns = oElement.GetSupportedPatterns()) != null && oPatterns.Length > 0, oElement.Current.Name + " GetAvailablePattern Nothing"))
                    {
                        if (patternProgrammaticName != "")
                        {
                            for (int i = 0 ; i < oPatterns.Length ; i++ )
                            {
                                if (oPatterns[i].ProgrammaticName == patternProgrammaticName)
                                {
                                    return oPatterns[i];
                                }
                            }               
                        }
                        return oPatterns[0];
                    }
                }
                catch (ElementNotAvailableException ex)
                {
                    DebugUtil.ASSERT(false, "GetAvailablePattern Exception:" + ex.StackTrace);
                }
            }
            return null;
        }
        /// <summary>
        /// Toggle only switches Off to On, so repeated calls leave it On. Expand/collapse flips
        /// between expanded and collapsed, and treats partial expansion as collapsed. Invoke and
        /// select always act. Returns the pattern object that ran, or null when none did, including
        /// for patterns not handled here.
        /// </summary>
        protected BasePattern ExecutePattern(AutomationElement oElement, string patternProgrammaticName = "")
        {
            if (DebugUtil.IS_FAILE(oElement == null, "ExecutePattern oElement is null"))
            {
                return null;
            }
            AutomationPattern oPattern = null;
            if ((oPattern = GetAvailablePattern(oElement, patternProgrammaticName)) == null)
            {
                return null;
            }
            switch (oPattern.ProgrammaticName)
            {
                case "TogglePatternIdentifiers.Pattern":
                    var togglePattern = oElement.GetCurrentPattern(TogglePattern.Pattern) as TogglePattern;
                    if (togglePattern != null)
                    {
                        if ((togglePattern.Current.ToggleState == ToggleState.Off))
                        {
                            togglePattern.Toggle();
                        }
                        return togglePattern;
                    }
                    break;
                case "InvokePatternIdentifiers.Pattern":
                    var invokePattern = oElement.GetCurrentPattern(InvokePattern.Pattern) as InvokePattern;
                    if (invokePattern != null)
                    {
                        invokePattern.Invoke();
                        return invokePattern;
                    }
                    break;
                case "SelectionItemPatternIdentifiers.Pattern":
                    var selectionItemPattern = oElement.GetCurrentPattern(SelectionItemPattern.Pattern) as SelectionItemPattern;
                    if (selectionItemPattern != null)
                    {
                        selectionItemPattern.Select();
                        return selectionItemPattern;
                    }
                    break;
                case "ExpandCollapsePatternIdentifiers.Pattern":
                    var expandCollapsePattern = oElement.GetCurrentPattern(ExpandCollapsePattern.Pattern) as ExpandCollapsePattern;
                    if (expandCollapsePattern != null)
                    {
                        var state = expandCollapsePattern.Current.ExpandCollapseState;
                        if (state == ExpandCollapseState.Collapsed || ExpandCollapseState.PartiallyExpanded == state)
                        {
                            expandCollapsePattern.Expand();
                        }
                        else if (ExpandCollapseState.Expanded == state)
                        {
                            expandCollapsePattern.Collapse();
                        }
                        return expandCollapsePattern;
                    }
                    break;
                default:
                    {
                        DebugUtil.ASSERT(false, "ExecutePattern oPattern.ProgrammaticName[" + oPattern.ProgrammaticName + "] Support Check!");
                    }
                    break;
            }
            return null;
        }
        /// <summary>
        /// Listens for expand/collapse and selection changes across the element's subtree. Each
        /// call stores a new delegate in propChangeHandler. Each subscribe has to be matched by
        /// UnsubscribePropertyChange on the same element before the next subscribe, or the earlier
        /// delegate can no longer be removed.
        /// </summary>
        public void SubscribePropertyChange(AutomationElement element)
        {
            if (DebugUtil.IS_FAILE(element == null, "SubscribePropertyChange element is null"))
            {
                return;
            }

            AutomationProperty[] oPropList = 
                { ExpandCollapsePattern.ExpandCollapseStateProperty, 
                  SelectionItemPattern.IsSelectedProperty, };
            Automation.AddAutomationPropertyChangedEventHandler(element, TreeScope.Subtree, propChangeHandler = new AutomationPropertyChangedEventHandler(OnPropertyChange), oPropList);
        }

        /// <summary>
        /// The delegate from the latest subscribe; UnsubscribePropertyChange removes exactly this
        /// one.
        /// </summary>
        AutomationPropertyChangedEventHandler propChangeHandler;
        protected void OnPropertyChange(object src, AutomationPropertyChangedEventArgs e)
        {
            if (e.Property == ExpandCollapsePattern.ExpandCollapseStateProperty)
            {
                return;
            }
            
            var oChangeProperty = e.Property;
        }

        /// <summary>
        /// Removes the stored delegate from the given element. If nothing was ever subscribed,
        /// nothing happens.
        /// </summary>
        public void UnsubscribePropertyChange(AutomationElement element)
        {
            if (DebugUtil.IS_FAILE(element == null, "UnsubscribePropertyChange element is null"))
            {
                return;
            }

            if (propChangeHandler != null)
            {
                Automation.RemoveAutomationPropertyChangedEventHandler(element, propChangeHandler);
            }
        }
        #endregion Expand / Invoke / Select Operation

        #region Recursive Function
        /// <summary>
        /// Moves from the tab to its parent, then scans that element and its following siblings for
        /// the lower ribbon. The pane is accepted only when the lower ribbon's first child has
        /// exactly the tab's name. Returns that child, which is the root for the tool walks, or
        /// null.
        /// </summary>
        private AutomationElement CheckPenPracticable(AutomationElement a_oPenTab, ref TreeWalker treeWalker)
        {
            AutomationElement oElement = a_oPenTab;
            if (oElement != null)
            {
                if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.PA, ref oElement, ref treeWalker)) != null, "CheckPenPracticable Ribbon Tabs is null"))
                {
                    do
                    {
                        if (isLowerRibbon(oElement))
                        {
                            _oLowerRibbon = oElement;
                            break;
                        }
                        oElement = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker);
                    } while (oElement != null);
                    // Shows the error box and gives up when no sibling carried the lower-ribbon
                    // name.
                    if (DebugUtil.IS_FAILE(_oLowerRibbon == null, "Lower Ribbon not found"))
                    {
                        OnShowErrorMsgBox("ERROR_LowerRibbonNotFound");
                        return null;
                    }

                    AE_INFO_DEBUG(oElement, "Check Lower Ribbon");

                    if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.FC, ref oElement, ref treeWalker)) != null, "CheckPenPracticable Pens is null"))
                    {
                        AE_INFO_DEBUG(oElement, "Check Pens");

                        if (a_oPenTab.Current.Name == oElement.Current.Name)
                        {
                            return oElement;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Starts from the pens pane. Its first child is the write group; that group's first child
        /// fills slot 0, the next sibling fills slot 1 and the one after fills slot 2. For 365,
        /// slot 0 also takes the second element until UpdateMS365DrawTool patches it. Missing slots
        /// stay null, and the method returns null only when the write group itself is missing.
        /// </summary>
        protected virtual AutomationElement[] GetPenWriteTools(AutomationElement a_oPens, ref TreeWalker treeWalker)
        {
            AutomationElement oElement = a_oPens;
            AutomationElement[] oTools = new AutomationElement[3];
            if (oElement != null)
            {
                if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.FC, ref oElement, ref treeWalker)) != null, "GetPenWriteTools Write is null"))
                {
                    if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.FC, ref oElement, ref treeWalker)) != null, "GetPenWriteTools Pen is null"))
                    {
                        oTools[0] = oElement;
                    }
                    if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker)) != null, "GetPenWriteTools Highlighter is null"))
                    {
                        if ((E_APP_TYPE.V365 & AppType) == E_APP_TYPE.V365)
                        {
                            oTools[0] = oElement;
                        }
                        oTools[1] = oElement;
                    }
                    if (DebugUtil.IS_TRUE((oElement = OnNaviTreeWalker(E_T_NAVI.NS, ref oElement, ref treeWalker)) != null, "GetPenWriteTools Erase is null"))
                    {
                        oTools[2] = oElement;
                    }
                    return oTools;
                }
            }
            return null;
        }

        #endregion Recursive Function
    }
}
