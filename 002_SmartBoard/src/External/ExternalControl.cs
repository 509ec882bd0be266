/*
 * Connects the application to the desktop through window message hooks: it receives
 * display-timeout power broadcasts, an App.Message broadcast and hotkey messages, and turns
 * hotkeys into pen colour, eraser, page and keyboard actions. Init creates the single instance
 * behind Instance, and InitPTMate must follow to add a second hook, foreground-window tracking and
 * sixteen Shift+Alt+Ctrl global hotkeys. Foreground changes arrive in ActiveWindow, which records
 * the latest window under a lock shared with MSOfficeControl. Hotkeys then either recolour the
 * local pens through ChangePen or drive the recorded Office window through an IOffice connection,
 * which is reused until the target process or window changes. PPTToPng separately exports
 * presentation slides to PNG files through PowerPoint automation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.WindowsAPICodePack.Dialogs;
using SmartBoard.ViewModel;
using SmartBoard.Common;
using SmartBoard.Model;
using static SmartBoard.Model.Common;

using System.Diagnostics;

using INFRA;
using INFRA.MSAutomation;
using ExtendedInkCanvas;
using ActiveType = INFRA.ACTIVEWINDOWTYPE;
using DebugUtil = ExtendedInkCanvas.Common.DebugUtil;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace SmartBoard.External
{
    public class ExternalControl : IDisposable
    {
        /// <summary>
        /// Handle returned by RegisterPowerSettingNotification in the constructor and handed back
        /// to UnregisterPowerSettingNotification in Dispose; it is zero when registration failed.
        /// </summary>
        public IntPtr m_hMonitorOff = IntPtr.Zero;
        /// <summary>
        /// Last display power-down timeout read from a WM_POWERBROADCAST payload; WndProc divides
        /// it by 60 before matching it to a Config.MonitorOffTimeIndex slot.
        /// </summary>
        public int m_nDisplayTimeout;
        static Guid GUID_VIDEO_POWERDOWN_TIMEOUT = new Guid(0x3c0bc021, 0xc8a8, 0x4e07, 0xa9, 0x73, 0x6b, 0x14, 0xcb, 0xcb, 0x2b, 0x7e);
        private const int WM_POWERBROADCAST = 0x0218;
        private const int WM_HOTKEY = 0x0312;
        private const int WM_USER = 0x0400;
        /// <summary>
        /// Private message whose wParam already carries the action index, so WndProc passes it
        /// straight to ActionByHotKey without the HotkeyID lookup that WM_HOTKEY needs in
        /// WndProcPTMate.
        /// </summary>
        private const int WM_SB_HOTKEY_MSG = 1933;
        /// <summary>
        /// Tells RegisterPowerSettingNotification that the recipient is a window handle, so
        /// notifications arrive as WM_POWERBROADCAST on the hooked window.
        /// </summary>
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        /// <summary>
        /// Set by Init; Instance returns null until then.
        /// </summary>
        private static ExternalControl _instance = null;
        /// <summary>
        /// ActiveWindow and MSOfficeControl both take this lock, so an Office command never runs
        /// while the body of ActiveWindow is replacing the recorded window.
        /// </summary>
        private object _thisLock = new object();
        /// <summary>
        /// Foreground-window tracker; InitPTMateInstance starts it with ActiveWindow as its
        /// callback and Close shuts it down.
        /// </summary>
        internal ForegroundClass _foreGroundApp = new ForegroundClass();
        /// <summary>
        /// Filled with sixteen entries by InitPTMateInstance; an entry's position in the list is
        /// the action index that WndProcPTMate passes to ActionByHotKey.
        /// </summary>
        private List<GlobalHotkeys> _globalHotKeys = new List<GlobalHotkeys>();
        private IntPtr _thisHandle = IntPtr.Zero;
        
        /// <summary>
        /// Windows whose activation ActiveWindow logs but does not record as the latest window; Add
        /// does not check for duplicates.
        /// </summary>
        private List<IntPtr> _noFocusWindowList = new List<IntPtr>();

        /// <summary>
        /// Created lazily in MSOfficeControl or anew in InitPTMateInstance; its ConnectApp produces
        /// _iOffice.
        /// </summary>
        private MSOfficeControl _msOfficeObject;
        /// <summary>
        /// Current connection to an Office window; MSOfficeControl disposes it and reconnects when
        /// the target's process ID or native window handle changes.
        /// </summary>
        private IOffice _iOffice;
        /// <summary>
        /// Starts as an empty ActiveWinInfo rather than null, so the hotkey handlers can read its
        /// type before any window has been reported.
        /// </summary>
        private ActiveWinInfo _lastestActiveInfo = new ActiveWinInfo();

        Window _window;

        /// <summary>
        /// Reached through Init; registers for display-timeout notifications against the source
        /// handle and installs WndProc as a message hook on that source.
        /// </summary>
        public ExternalControl(Window window, HwndSource source)
        {
            _thisHandle = source.Handle;
            _window = window;
            RegisterForPowerNotifications(_thisHandle);
            source.AddHook(new HwndSourceHook(WndProc));
        }

        [DllImport("User32", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern IntPtr RegisterPowerSettingNotification(IntPtr hRecipient, ref Guid PowerSettingGuid, Int32 Flags);
        [DllImport("User32", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern bool UnregisterPowerSettingNotification(IntPtr handle);

        private void RegisterForPowerNotifications(IntPtr hwnd)
        {
            m_hMonitorOff = RegisterPowerSettingNotification(hwnd, ref GUID_VIDEO_POWERDOWN_TIMEOUT, DEVICE_NOTIFY_WINDOW_HANDLE);
        }

        private void UnregisterForPowerNotifications()
        {
            UnregisterPowerSettingNotification(m_hMonitorOff);
        }

        /// <summary>
        /// Managed view of the Win32 POWERBROADCAST_SETTING header. Data holds only the first byte
        /// of a payload whose real length is DataLength, so WndProc reads the payload by pointer.
        /// With Pack = 4 the size is 16 + 4 + 1 rounded up to 24 bytes, and Data sits at offset 20.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct POWERBROADCAST_SETTING
        {
            public Guid PowerSetting;
            public uint DataLength;
            public byte Data;
        }

        /// <summary>
        /// The custom accessors update _onActiveWindow with Interlocked.CompareExchange, so
        /// concurrent subscribe and unsubscribe calls cannot lose each other's handler and no lock
        /// is needed.
        /// </summary>
        public event EventHandler<ActiveWinInfo> OnActiveWindow
        {
            add
            {
                // Compare and swap loop - This is the safest way to perform an atomic update on a reference type with benign return type covariance problem
                var subscribers = this._onActiveWindow;
                var subscribersBeforeUpdate = default(EventHandler<ActiveWinInfo>);
                do
                {
                    subscribersBeforeUpdate = subscribers;
                    var subscribersAfterUpdate = (EventHandler<ActiveWinInfo>)Delegate.Combine(subscribersBeforeUpdate, value);
                    // CompareExchange returns the field's value from before the attempt; if that
                    // differs from the snapshot, another thread changed the list, so the loop
                    // rebuilds from the newer value and tries again.
                    subscribers = System.Threading.Interlocked.CompareExchange(ref this._onActiveWindow, subscribersAfterUpdate, subscribersBeforeUpdate);
                } while (subscribers != subscribersBeforeUpdate);
            }

            remove
            {
                // Compare and swap loop - This is the safest way to perform an atomic update on a reference type with benign return type covariance problem
                var subscribers = this._onActiveWindow;
                var subscribersBeforeUpdate = default(EventHandler<ActiveWinInfo>);
                do
                {
                    subscribersBeforeUpdate = subscribers;
                    // Removing a handler that was never added leaves the delegate unchanged, so
                    // the swap still succeeds on the first pass when no other thread interferes.
                    var subscribersAfterUpdate = (EventHandler<ActiveWinInfo>)Delegate.Remove(subscribersBeforeUpdate, value);
                    subscribers = System.Threading.Interlocked.CompareExchange(ref this._onActiveWindow, subscribersAfterUpdate, subscribersBeforeUpdate);
                } while (subscribers != subscribersBeforeUpdate);
            }
        }
        /// <summary>
        /// Backing field for OnActiveWindow; ActiveWindow invokes it directly while holding
        /// _thisLock.
        /// </summary>
        private EventHandler<ActiveWinInfo> _onActiveWindow;

        /// <summary>
        /// Null until Init has run.
        /// </summary>
        public static ExternalControl Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Each call creates a new instance and repoints Instance to it.
        /// </summary>
        public static void Init(Window window, HwndSource source)
        {
            _instance = new ExternalControl(window, source);
        }

        /// <summary>
        /// Precondition: Init must have run first, because this calls through _instance.
        /// </summary>
        public static void InitPTMate(Window window, HwndSource source)
        {
            _instance.InitPTMateInstance(window, source);
        }

        /// <summary>
        /// Exports every slide of a presentation to PNG on a thread-pool thread and returns the
        /// file paths in slide order. Progress is reported as (index, count): once with 0 before
        /// exporting, after each slide with its zero-based index, and once more with the final
        /// count. Three slides therefore give (0,3), (0,3), (1,3), (2,3), (3,3).
        /// </summary>
        public static async Task<List<string>> PPTToPng(string fileName, string savePath, Action<int, int> loadingAction = null)
        {
            return await Task.Run<List<string>>(() =>
            {
                List<string> pathList = new List<string>();
                // PowerPoint is late-bound through its ProgID; when it is not registered,
                // GetTypeFromProgID returns null and CreateInstance throws.
                Type objPPTType = Type.GetTypeFromProgID("PowerPoint.Application");
                dynamic objPPT = Activator.CreateInstance(objPPTType);

                objPPT.DisplayAlerts = 1;
                var presentations = objPPT.Presentations;
                var presentation = presentations.Open(fileName, 1, 0, 0);

                int count = presentation.Slides.Count;
                if (loadingAction != null)
                {
                    loadingAction(0, count);
                }
                // PageSetup sizes are doubled for the export resolution, so a 960 by 540 slide is
                // written as 1920 by 1080 pixels.
                int width = (int)(presentation.PageSetup.SlideWidth * 2);
                int height = (int)(presentation.PageSetup.SlideHeight * 2);

                int index = 0;
                try
                {
                    foreach (var slide in presentation.Slides)
                    {
                        // Each image gets a new GUID file name in savePath, so repeated exports
                        // into the same folder do not collide.
                        var pngPath = Path.Combine(savePath, Guid.NewGuid() + ".png");
                        slide.Export(pngPath, "PNG", width, height);
                        pathList.Add(pngPath);
                        // Releases each slide's runtime wrapper right after its export rather than
                        // waiting for garbage collection.
                        Marshal.ReleaseComObject(slide);
                        if (loadingAction != null)
                        {
                            loadingAction(index, count);
                        }
                        index++;
                    }
                }
                finally
                {
                    // Close must come before ReleaseComObject, since a released wrapper can no
                    // longer be called. A failed export closes PowerPoint too.
                    presentation.Close();
                    Marshal.ReleaseComObject(presentation);
                    presentation = null;
                    Marshal.ReleaseComObject(presentations);
                    objPPT.Quit();
                    objPPT = null;
                }

                // Final report, with index equal to the slide count. An exception in the loop
                // skips it, and that exception surfaces through the returned task after the
                // finally block has closed PowerPoint.
                if (loadingAction != null)
                {
                    loadingAction(index, count);
                }
                return pathList;
            });
        }

        /// <summary>
        /// Stops the foreground-window tracker started in InitPTMateInstance.
        /// </summary>
        public void Close()
        {
            _foreGroundApp.Close();
        }

        public void AddNoFocusWindow(IntPtr handle)
        {
            _noFocusWindowList.Add(handle);
        }

        /// <summary>
        /// Callback from the foreground tracker. A window becomes the latest one only when it is
        /// not in the no-focus list and differs from the current latest in type, process object or
        /// handle. Repeats and no-focus windows are only logged. Process objects are compared by
        /// reference, so two Process instances for the same process count as different.
        /// OnActiveWindow subscribers are notified in every case, still inside the lock.
        /// </summary>
        public void ActiveWindow(ActiveWinInfo wininfo)
        {
            lock (_thisLock)
            {
                if (_noFocusWindowList.Contains(wininfo.handle))
                {
                    DebugUtil.LOGGING("NoActiveInfo : " + wininfo.titleName);
                }
                else if(_lastestActiveInfo != null && _lastestActiveInfo.type == wininfo.type && _lastestActiveInfo.activeProcessObj == wininfo.activeProcessObj && _lastestActiveInfo.handle == wininfo.handle)
                {
                    DebugUtil.LOGGING("NoActiveInfo : " + wininfo.titleName);
                }
                else
                {
                    // PTEngine.NowActiveInfo is updated only on this path, so a filtered window
                    // leaves its previous value in place.
                    _lastestActiveInfo = wininfo;

                    PTEngine.NowActiveInfo = wininfo.type;
                    DebugUtil.LOGGING("ActiveInfo : " + wininfo.titleName);
                }

                if (_onActiveWindow != null)
                {
                    _onActiveWindow(this, wininfo);
                }
            }
        }

        /// <summary>
        /// Last drawing tool chosen through SendButtonControl, either pen or highlighter; colour
        /// hotkeys resend it to Office, so a colour change reselects this tool.
        /// </summary>
        private int lastestButton = (int)E_ACTION_TYPE.DRAW_PEN;

        /// <summary>
        /// Any button other than pen or highlighter resets the remembered tool to pen; for example,
        /// sending the eraser and then a colour hotkey reselects the pen. The button itself is then
        /// forwarded to the latest window with no colour.
        /// </summary>
        public void SendButtonControl(int buttonNumber)
        {
            if(buttonNumber == (int)E_ACTION_TYPE.DRAW_PEN || buttonNumber == (int)E_ACTION_TYPE.DRAW_HIGHLIGHTER)
            {
                lastestButton = buttonNumber;
            }
            else
            {
                lastestButton = (int)E_ACTION_TYPE.DRAW_PEN;
            }
            if (_lastestActiveInfo != null)
            {
                MSOfficeControl(buttonNumber, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_NONE);
            }
        }

        /// <summary>
        /// Translates a button number into a draw type or a command action, ensures an IOffice
        /// connection to the target window, brings that window forward and applies the action. Draw
        /// buttons and SLIDE_SHOW are handled in the first switch branch, which returns there;
        /// arrow, laser and page buttons fall through to CommandAction. Failures are reported
        /// through DebugUtil.ASSERT rather than thrown to the caller.
        /// </summary>
        private void MSOfficeControl(int nButton, ActiveWinInfo wininfo, PEN_COLOR_TYPE colorType)
        {
            lock (_thisLock)
            {
                if (DebugUtil.IS_FAILE(wininfo == null, "MSOfficeControl ActiveWinInfo is null")) return;
                DebugUtil.LOGGING("MSOfficeControl: " + nButton + " " + wininfo.className + " " + colorType);
                // Nothing is sent when the window has no known type, no process object, or a
                // process that has already exited.
                if (wininfo.type == ActiveType.None || wininfo.activeProcessObj == null || wininfo.activeProcessObj.HasExited) return;
                E_DRAW_TYPE drawType = E_DRAW_TYPE.UNKNOWN;
                E_ACTION_TYPE actionType = E_ACTION_TYPE.UNKNOWN;
                switch (nButton)
                {
                    // SEND_POINT is forwarded as the SEND_ARROW action, and any button value not
                    // listed returns without effect.
                    case (int)E_ACTION_TYPE.SEND_POINT: actionType = E_ACTION_TYPE.SEND_ARROW; break;
                    case (int)E_ACTION_TYPE.DRAW_PEN: drawType = E_DRAW_TYPE.PEN; break;
                    case (int)E_ACTION_TYPE.DRAW_HIGHLIGHTER: drawType = E_DRAW_TYPE.HIGHLIGHTER; break;
                    case (int)E_ACTION_TYPE.DRAW_ERASER: drawType = E_DRAW_TYPE.ERASE; break;
                    case (int)E_ACTION_TYPE.SEND_LASER: actionType = E_ACTION_TYPE.SEND_LASER; break;
                    case (int)E_ACTION_TYPE.PREV_PAGE: actionType = E_ACTION_TYPE.PREV_PAGE; break;
                    case (int)E_ACTION_TYPE.NEXT_PAGE: actionType = E_ACTION_TYPE.NEXT_PAGE; break;
                    case (int)E_ACTION_TYPE.SLIDE_SHOW: actionType = E_ACTION_TYPE.SLIDE_SHOW; break;
                    default: return;
                }

                if (_msOfficeObject == null)
                {
                    _msOfficeObject = new MSOfficeControl();
                }
                
                bool isNew = false;

                if (_iOffice != null)
                {
                    // A cached connection is reused only while both the process ID and the native
                    // window handle still match the target; otherwise it is disposed, so the next
                    // block reconnects.
                    if (_iOffice.OfficeProcessID != wininfo.activeProcessObj.Id || wininfo.handle != _iOffice.GetNativeWindowHandle())
                    {
                        _iOffice.Dispose();
                        _iOffice = null;
                    }
                }
                if (_iOffice == null)
                {
                    _iOffice = _msOfficeObject.ConnectApp(wininfo);
                    if (_iOffice != null)
                    {
                        // isNew lets the UI Automation inquiry below run once per connection
                        // instead of on every command.
                        isNew = true;
                    }
                    else
                    {
                        DebugUtil.ASSERT(false, "SendButtonControl: ConnectApp Fail");
                        return;
                    }
                }
                
                IntPtr handle = _iOffice.GetNativeWindowHandle();
                if (handle != IntPtr.Zero)
                {
                    // The connected window is focused, shown with command 3 and made foreground
                    // before any command is sent; a zero handle skips all three calls.
                    WINAPI.SetFocus(handle);
                    WINAPI.ShowWindow(handle, 3);
                    WINAPI.SetForegroundWindow(handle);
                }
                
                try
                {
                    switch (actionType)
                    {
                        case E_ACTION_TYPE.UNKNOWN:
                        case E_ACTION_TYPE.SLIDE_SHOW:
                            if (isNew)
                            {
                                // ToInt32 on a 64-bit handle throws OverflowException when the
                                // value is outside int range; the catch below turns that into a
                                // failed assert.
                                _iOffice.InquiryUIAutomation(wininfo.handle.ToInt32());
                            }
                            if (drawType != E_DRAW_TYPE.UNKNOWN)
                            {
                                DebugUtil.ASSERT(_iOffice.SelectDrawType(drawType), "MSOfficeControl: SelectDrawType["+ drawType + "] Fail");
                            }
                            // A colour is applied only when it lies strictly between COLOR_NONE
                            // and COLOR_MAX, so COLOR_NONE from plain button presses changes no
                            // colour.
                            if (colorType > PEN_COLOR_TYPE.COLOR_NONE && colorType < PEN_COLOR_TYPE.COLOR_MAX)
                            {
                                DebugUtil.ASSERT(_iOffice.SelectColor(colorType), "MSOfficeControl: SelectColor[" + colorType + "] Fail");
                            }
                            if (actionType == E_ACTION_TYPE.SLIDE_SHOW)
                            {
                                DebugUtil.ASSERT(_iOffice.CommandAction(E_ACTION_TYPE.SLIDE_SHOW), "MSOfficeControl: Slide Sow Fail");
                            }
                            return;//UNKNOWN 일 경우에는 CommandAction을 호출하지 않음
                        default: break;
                    }
                    // Reached only for actions other than UNKNOWN and SLIDE_SHOW, which after the
                    // mapping above are SEND_ARROW, SEND_LASER, PREV_PAGE and NEXT_PAGE.
                    DebugUtil.ASSERT(_iOffice.CommandAction(actionType), "MSOfficeControl: CommandAction["+ actionType + "] Fail");
                }
                catch (Exception ex)
                {
                    // Any exception from the Office calls is reported as a failed assert and
                    // swallowed, so callers such as ActionByHotKey continue normally.
                    DebugUtil.ASSERT(false, ex.ToString());
                }
            }
        }

        /// <summary>
        /// First message hook, installed by the constructor. App.Message raises Engine.RaiseOnShow
        /// on the dispatcher, display-timeout broadcasts update Config.MonitorOffTimeIndex, and
        /// WM_SB_HOTKEY_MSG runs ActionByHotKey with wParam as the action index.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == App.Message)
            {
                // BeginInvoke queues the call and returns at once, so the hook does not wait for
                // RaiseOnShow.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Engine.RaiseOnShow();
                }));
                return IntPtr.Zero;
            }
            switch (msg)
            {
                case WM_POWERBROADCAST:
                    try
                    {
                        POWERBROADCAST_SETTING setting = (POWERBROADCAST_SETTING)Marshal.PtrToStructure(lParam, typeof(POWERBROADCAST_SETTING));
                        // Payload address: the struct is 24 bytes and Data sits 4 bytes before its
                        // end, so lParam + 24 - 4 points at offset 20, where the timeout value
                        // begins.
                        IntPtr bufferPtr = lParam + Marshal.SizeOf(setting) - 4;

                        if (setting.PowerSetting == GUID_VIDEO_POWERDOWN_TIMEOUT && setting.DataLength == Marshal.SizeOf(typeof(Guid)))
                        {

                        }
                        else if (setting.PowerSetting == GUID_VIDEO_POWERDOWN_TIMEOUT && setting.DataLength == Marshal.SizeOf(typeof(Int32)))
                        {
                            // Read only when DataLength equals the size of an int; other payload
                            // sizes leave the stored timeout unchanged.
                            m_nDisplayTimeout = (int)Marshal.PtrToStructure(bufferPtr, typeof(int));

                            // display timeout has changed, store new value
                            if(m_nDisplayTimeout == 0)
                            {
                                Config.MonitorOffTimeIndex = 0;
                            }
                            else
                            {
                                Config.MonitorOffTimeIndex = 0;
                                // The timeout in seconds becomes whole minutes. For example, 600
                                // gives 10 and index 1, and 7200 gives 120 and index 7. A value
                                // matching none of the listed minutes, such as 900 giving 15,
                                // keeps the index at 0 as set just above.
                                int time = (m_nDisplayTimeout / 60);
                                if(time == 5)
                                {
                                    Config.MonitorOffTimeIndex = 0;
                                }
                                else if (time == 10)
                                {
                                    Config.MonitorOffTimeIndex = 1;
                                }
                                else if (time == 20)
                                {
                                    Config.MonitorOffTimeIndex = 2;
                                }
                                else if (time == 30)
                                {
                                    Config.MonitorOffTimeIndex = 3;
                                }
                                else if (time == 40)
                                {
                                    Config.MonitorOffTimeIndex = 4;
                                }
                                else if (time == 50)
                                {
                                    Config.MonitorOffTimeIndex = 5;
                                }
                                else if (time == 60)
                                {
                                    Config.MonitorOffTimeIndex = 6;
                                }
                                else if (time == 120)
                                {
                                    Config.MonitorOffTimeIndex = 7;
                                }
                                else if (time == 180)
                                {
                                    Config.MonitorOffTimeIndex = 8;
                                }
                                else if (time == 240)
                                {
                                    Config.MonitorOffTimeIndex = 9;
                                }
                            }
                            
                        }
                    }
                    catch
                    {
                    }
                    // Any failure while reading the broadcast is swallowed by the empty catch,
                    // which keeps the previous timeout and index.
                    break;
                case WM_SB_HOTKEY_MSG:
                    // ActionByHotKey returns IntPtr.Zero as the hook result.
                    return ActionByHotKey(wParam.ToInt32());
                default:
                    break;
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Recolours the active pen after switching an engine to ink: PTEngine when ptMode is true,
        /// Engine otherwise. A custom pen is recoloured in place and pushed through UpdatePen. A
        /// preset is swapped for the preset with the same Step and exact colour from whichever list
        /// (pens, highlighters or brushes) holds it. When no preset matches, the selection stays as
        /// it was.
        /// </summary>
        private void ChangePen(bool ptMode, Color color)
        {
            if (ptMode)
            {
                PTEngine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
                if (PTEngine.SelectedPen.IsCustom)
                {
                    PTEngine.SelectedPen.SelectedColor = new SolidColorBrush(color);
                    PTEngine.UpdatePen(PTEngine.SelectedPen);
                }
                else
                {
                    PenModel changePen = null;
                    ObservableCollection<PenModel> penDataList = null;
                    if (PTEngine.PTPenWindowViewModel.Pens.Contains(PTEngine.SelectedPen))
                    {
                        penDataList = PTEngine.PTPenWindowViewModel.Pens;
                    }
                    else if (PTEngine.PTPenWindowViewModel.Highlighters.Contains(PTEngine.SelectedPen))
                    {
                        penDataList = PTEngine.PTPenWindowViewModel.Highlighters;
                    }
                    else if (PTEngine.PTPenWindowViewModel.Brushes.Contains(PTEngine.SelectedPen))
                    {
                        penDataList = PTEngine.PTPenWindowViewModel.Brushes;
                    }
                    // Colours are compared exactly, so the red sent by the hotkeys, 237, 28, 36 at
                    // full alpha, matches only a preset of exactly that colour.
                    changePen = penDataList.Where(data => data.Step == PTEngine.SelectedPen.Step && data.SelectedColor.Color == color).FirstOrDefault();
                    if (changePen != null)
                    {
                        PTEngine.SelectedPen = changePen;
                    }
                }
            }
            else
            {
                // preInking records whether Engine was outside ink mode; in that case the pen
                // number is set to 1 after switching instead of keeping its previous value.
                bool preInking = false;
                if(Engine.SelectedEditingMode != ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink){
                    preInking = true;
                }
                Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
                if(preInking)
                {
                    Engine.SelectedPenNumber = 1;
                }

                PenModel nowSelectedPenModel = Engine.SelectedPen;
                // Engine keeps two pen slots; the model for PEN2 is read from SelectedPen2, and
                // any other pen number reads SelectedPen.
                if (Engine.SelectedPenNumber == (int)E_INKTOOL_TYPE.PEN2)
                {
                    nowSelectedPenModel = Engine.SelectedPen2;
                }
                if (nowSelectedPenModel.IsCustom)
                {
                    nowSelectedPenModel.SelectedColor = new SolidColorBrush(color);
                    Engine.UpdatePen(nowSelectedPenModel);
                }
                else
                {
                    PenModel changePen = null;
                    ObservableCollection<PenModel> penDataList = null;
                    if (Engine.PenWindowViewModel.Pens.Contains(nowSelectedPenModel))
                    {
                        penDataList = Engine.PenWindowViewModel.Pens;
                    }
                    else if (Engine.PenWindowViewModel.Highlighters.Contains(nowSelectedPenModel))
                    {
                        penDataList = Engine.PenWindowViewModel.Highlighters;
                    }
                    else if (Engine.PenWindowViewModel.Brushes.Contains(nowSelectedPenModel))
                    {
                        penDataList = Engine.PenWindowViewModel.Brushes;
                    }
                    changePen = penDataList.Where(data => data.Step == nowSelectedPenModel.Step && data.SelectedColor.Color == color).FirstOrDefault();
                    if (changePen != null)
                    {
                        // The found preset is written back to the slot it came from; a pen number
                        // that is neither PEN1 nor PEN2 discards it.
                        if (Engine.SelectedPenNumber == (int)E_INKTOOL_TYPE.PEN1)
                        {
                            Engine.SelectedPen = changePen;
                        }
                        else if (Engine.SelectedPenNumber == (int)E_INKTOOL_TYPE.PEN2)
                        {
                            Engine.SelectedPen2 = changePen;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps a hotkey index to an action: 0 toggles PTMate mode, 1 white, 2 and 15 black, 3, 10
        /// and 12 blue, 4, 9 and 11 red, 5 eraser, 6 and 13 previous page, 7 and 14 keyboard, 8
        /// next page. Each colour takes one of three routes: PTMate mode with an untyped latest
        /// window recolours PTEngine, PTMate mode with a typed window sends the remembered tool and
        /// colour to Office, and otherwise Engine is recoloured. Unknown indexes do nothing.
        /// </summary>
        private IntPtr ActionByHotKey(int hotKeyIndex)
        {
            switch (hotKeyIndex)
            {
                case 0:
                    // While IsExit is set, this key only clears it; the mode toggles on the next
                    // press.
                    if (Engine.IsExit)
                    {
                        Engine.IsExit = false;
                    }
                    else
                    {
                        Engine.IsPTMateMode = !Engine.IsPTMateMode;
                    }
                    break;
                case 1:
                    if (Engine.IsExit)
                    {
                        Engine.IsExit = false;
                    }
                    // A latest window of type None means there is no Office window to drive, so
                    // the colour goes to PTEngine's own pen instead.
                    if (Engine.IsPTMateMode && _lastestActiveInfo.type == ActiveType.None)
                    {
                        ChangePen(true, Colors.White);
                    }
                    else if (Engine.IsPTMateMode)
                    {
                        MSOfficeControl(lastestButton, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_WHITE);
                    }
                    else
                    {
                        ChangePen(false, Colors.White);
                    }
                    break;
                case 15:
                    // Keys 15, 10 and 9 first check PTEngine's editing mode. In ink mode they act
                    // like keys 2, 3 and 4. Otherwise they act only when neither PTMate mode nor
                    // IsExit is set, and then the nested checks always reach ChangePen(false, ...)
                    // on Engine.
                    if (PTEngine.SelectedEditingMode == ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink)
                    {
                        if (Engine.IsExit)
                        {
                            Engine.IsExit = false;
                        }
                        if (Engine.IsPTMateMode && _lastestActiveInfo.type == ActiveType.None)
                        {
                            ChangePen(true, Colors.Black);
                        }
                        else if (Engine.IsPTMateMode)
                        {
                            MSOfficeControl(lastestButton, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_BLACK);
                        }
                        else
                        {
                            ChangePen(false, Colors.Black);
                        }
                    }
                    else
                    {
                        if (!Engine.IsPTMateMode && !Engine.IsExit)
                        {
                            if (Engine.IsExit)
                            {
                                Engine.IsExit = false;
                            }
                            if (Engine.IsPTMateMode && _lastestActiveInfo.type == ActiveType.None)
                            {
                                ChangePen(true, Colors.Black);
                            }
                            else if (Engine.IsPTMateMode)
                            {
                                MSOfficeControl(lastestButton, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_BLACK);
                            }
                            else
                            {
                                ChangePen(false, Colors.Black);
                            }
                        }
                    }
                    break;
                case 2:
                    if (Engine.IsExit)
                    {
                        Engine.IsExit = false;
                    }
                    if (Engine.IsPTMateMode && _lastestActiveInfo.type == ActiveType.None)
                    {
                        ChangePen(true, Colors.Black);
                    }
                    else if (Engine.IsPTMateMode)
                    {
                        MSOfficeControl(lastestButton, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_BLACK);
                    }
                    else
                    {
                        ChangePen(false, Colors.Black);
                    }
                    break;
                case 10:
                    if (PTEngine.SelectedEditingMode == ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink)
                    {
                        if (Engine.IsExit)
                        {
                            Engine.IsExit = false;
                        }
                        if (Engine.IsPTMateMode && _lastestActiveInfo.type == ActiveType.None)
                        {
                            ChangePen(true, Color.FromRgb(0, 82, 255));
                        }
                        else if (Engine.IsPTMateMode)
                        {
                            MSOfficeControl(lastestButton, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_BLUE);
                        }
                        else
                        {
                            ChangePen(false, Color.FromRgb(0, 82, 255));
                        }
                    }
                    else
                    {
                        if (!Engine.IsPTMateMode && !Engine.IsExit)
                        {
                            if (Engine.IsExit)
                            {
                                Engine.IsExit = false;
                            }
                            if (Engine.IsPTMateMode && _lastestActiveInfo.type == ActiveType.None)
                            {
                                ChangePen(true, Color.FromRgb(0, 82, 255));
                            }
                            else if (Engine.IsPTMateMode)
                            {
                                MSOfficeControl(lastestButton, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_BLUE);
                            }
                            else
                            {
                                ChangePen(false, Color.FromRgb(0, 82, 255));
                            }
                        }
                    }
                    break;
                case 3:
                case 12:
                    if (Engine.IsExit)
                    {
                        Engine.IsExit = false;
                    }
                    if (Engine.IsPTMateMode && _lastestActiveInfo.type == ActiveType.None)
                    {
                        ChangePen(true, Color.FromRgb(0, 82, 255));
                    }
                    else if (Engine.IsPTMateMode)
                    {
                        MSOfficeControl(lastestButton, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_BLUE);
                    }
                    else
                    {
                        ChangePen(false, Color.FromRgb(0, 82, 255));
                    }
                    break;
                case 9:
                    if (PTEngine.SelectedEditingMode == ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink)
                    {
                        if (Engine.IsExit)
                        {
                            Engine.IsExit = false;
                        }
                        if (Engine.IsPTMateMode && _lastestActiveInfo.type == ActiveType.None)
                        {
                            ChangePen(true, Color.FromRgb(237, 28, 36));
                        }
                        else if (Engine.IsPTMateMode)
                        {
                            MSOfficeControl(lastestButton, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_RED);
                        }
                        else
                        {
                            ChangePen(false, Color.FromRgb(237, 28, 36));
                        }
                    }
                    else
                    {
                        if (!Engine.IsPTMateMode && !Engine.IsExit)
                        {
                            if (Engine.IsExit)
                            {
                                Engine.IsExit = false;
                            }
                            if (Engine.IsPTMateMode && _lastestActiveInfo.type == ActiveType.None)
                            {
                                ChangePen(true, Color.FromRgb(237, 28, 36));
                            }
                            else if (Engine.IsPTMateMode)
                            {
                                MSOfficeControl(lastestButton, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_RED);
                            }
                            else
                            {
                                ChangePen(false, Color.FromRgb(237, 28, 36));
                            }
                        }
                    }
                    break;
                case 4:
                case 11:
                    if (Engine.IsExit)
                    {
                        Engine.IsExit = false;
                    }
                    if (Engine.IsPTMateMode && _lastestActiveInfo.type == ActiveType.None)
                    {
                        ChangePen(true, Color.FromRgb(237, 28, 36));
                    }
                    else if (Engine.IsPTMateMode)
                    {
                        MSOfficeControl(lastestButton, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_RED);
                    }
                    else
                    {
                        ChangePen(false, Color.FromRgb(237, 28, 36));
                    }
                    break;
                case 5:
                    //지우개
                    if (Engine.IsExit)
                    {
                        Engine.IsExit = false;
                    }
                    // Sending DRAW_ERASER directly bypasses SendButtonControl and leaves
                    // lastestButton unchanged, so the next colour key reselects the previous pen
                    // or highlighter in Office.
                    if (Engine.IsPTMateMode && _lastestActiveInfo.type == ActiveType.None)
                    {
                        PTEngine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Erase;
                    }
                    else if (Engine.IsPTMateMode)
                    {
                        MSOfficeControl((int)E_ACTION_TYPE.DRAW_ERASER, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_NONE);
                    }
                    else
                    {
                        Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Erase;
                    }
                    break;
                case 6:
                case 13:
                    //이전으로
                    if (Engine.IsExit)
                    {
                    }
                    else
                    {
                        // While IsExit is set, the page keys do nothing. In PTMate mode they page
                        // the Office window; otherwise the selected tab of the current document
                        // moves back one scene.
                        if (Engine.IsPTMateMode)
                        {
                            MSOfficeControl((int)E_ACTION_TYPE.PREV_PAGE, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_NONE);
                        }
                        else
                        {
                            Engine.NowDocumentModel.SelectedTab.ScenePrev();
                        }
                    }
                    break;
                // Keys 7 and 14 open the keyboard in every mode, whatever IsExit holds.
                case 7:
                case 14:
                    //키보드
                    Common.Utils.ShowKeyboard();
                    break;
                case 8:
                    //다음으로
                    if (Engine.IsExit)
                    {
                    }
                    else
                    {
                        // Mirrors keys 6 and 13, using NEXT_PAGE and SceneNext.
                        if (Engine.IsPTMateMode)
                        {
                            MSOfficeControl((int)E_ACTION_TYPE.NEXT_PAGE, _lastestActiveInfo, PEN_COLOR_TYPE.COLOR_NONE);
                        }
                        else
                        {
                            Engine.NowDocumentModel.SelectedTab.SceneNext();
                        }
                    }
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Hook added by InitPTMateInstance for the registered global hotkeys. The thread handling
        /// the message sleeps 200 ms, then wParam is matched against each registered HotkeyID. The
        /// first match's list position becomes the action index, and an unmatched ID falls through
        /// to IntPtr.Zero.
        /// </summary>
        private IntPtr WndProcPTMate(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_HOTKEY:
                    Thread.Sleep(200);
                    for (int i = 0; i < _globalHotKeys.Count; i++)
                    {
                        if (wParam == (IntPtr)_globalHotKeys[i].HotkeyID)
                        {
                            return ActionByHotKey(i);
                        }
                    }
                    break;
                default:
                    break;
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Unregisters the display-timeout notification that the constructor registered.
        /// </summary>
        public void Dispose()
        {
            // stop receiving power notifications
            UnregisterPowerSettingNotification(m_hMonitorOff);
        }

        /// <summary>
        /// Passes value to powercfg as the AC monitor timeout, which powercfg reads in minutes; 10
        /// runs "powercfg.exe -x monitor-timeout-ac 10". The process starts hidden and is not
        /// waited on. Disposing the Process object only releases its handle, and the null check
        /// covers a Start that returns no object.
        /// </summary>
        public void SetDisplayTimeout(int value)
        {
            var arguments = "-x monitor-timeout-ac " + value;
            ProcessStartInfo processStartInfo = new ProcessStartInfo("powercfg.exe", arguments)
            {
                RedirectStandardOutput = false,
                WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
            };
            System.Diagnostics.Process.Start(processStartInfo)?.Dispose();
        }

        /// <summary>
        /// Replaces any existing MSOfficeControl, adds the WndProcPTMate hook, starts foreground
        /// tracking with ActiveWindow as the callback, and registers sixteen global hotkeys on the
        /// source window.
        /// </summary>
        public void InitPTMateInstance(Window window, HwndSource source)
        {
            if(_msOfficeObject != null)
            {
                _msOfficeObject.Dispose();
                _msOfficeObject = null;
                // _iOffice is cleared so the next MSOfficeControl call connects through the new
                // object.
                _iOffice = null;
            }
            _msOfficeObject = new MSOfficeControl();
            source.AddHook(new HwndSourceHook(WndProcPTMate));
            _foreGroundApp.Init(source.Handle, IntPtr.Zero, ActiveWindow);
            // Sixteen slots match the action indexes 0 to 15 handled by ActionByHotKey. Each
            // registration below uses Shift+Alt+Ctrl with its own key code, and its position in
            // this sequence is the index that WndProcPTMate passes on.
            for(int i = 0; i < 16; i++)
            {
                _globalHotKeys.Add(new GlobalHotkeys());
            }
            _globalHotKeys[0].RegisterGlobalHotKey(0x5A, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[1].RegisterGlobalHotKey(0x57, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[2].RegisterGlobalHotKey(0x4E, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[3].RegisterGlobalHotKey(0x50, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[4].RegisterGlobalHotKey(0x4F, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[5].RegisterGlobalHotKey(0x47, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[6].RegisterGlobalHotKey(0x4C, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[7].RegisterGlobalHotKey(0x4B, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[8].RegisterGlobalHotKey(0x52, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[9].RegisterGlobalHotKey(0x44, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[10].RegisterGlobalHotKey(0x45, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[11].RegisterGlobalHotKey(0x51, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[12].RegisterGlobalHotKey(0x48, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[13].RegisterGlobalHotKey(0x46, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[14].RegisterGlobalHotKey(0x41, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
            _globalHotKeys[15].RegisterGlobalHotKey(0x49, GlobalHotkeys.MOD_SHIFT + GlobalHotkeys.MOD_ALT + GlobalHotkeys.MOD_CONTROL, source.Handle);
        }
    }
}
