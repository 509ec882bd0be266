using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Text;
using System.Windows;
using ExtendedInkCanvas.Common;


namespace INFRA
{
    public class ForegroundClass : IDisposable
    {
        WINAPI.WinEventDelegate foregroundDelegate = null;
        activeWinDelegate m_eventDelegate = null;
        IntPtr m_hHook = System.IntPtr.Zero;
        GCHandle m_delegateHandle;
        private IntPtr m_FormHandle = System.IntPtr.Zero;
        private IntPtr m_OverlayHandle = System.IntPtr.Zero;

        IntPtr lastActiveWindow = IntPtr.Zero;

        public ForegroundClass()
        {
            
        }

        /// <summary>
        /// Also unhooks when Dispose was never called.
        /// </summary>
        ~ForegroundClass()
        {
            this.Dispose(false);
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                Close();
                this._disposed = true;
            }

        }



        public bool Init(System.IntPtr formHandle, System.IntPtr overlayHandle, activeWinDelegate del)
        {

            m_FormHandle = formHandle;
            m_OverlayHandle = overlayHandle;

           

            m_eventDelegate = del;
            // Reports the window already in front before hooking, so the tool has a state before
            // the first event arrives.
            CheckForgroundWindow(CurrentForgroundWindow());

            // Kept in a field, and pinned by a handle while the hook is in place, so the delegate
            // stays reachable as long as native code can call it, even when this object is dropped.
            foregroundDelegate = new WINAPI.WinEventDelegate(WinForegroundEventProc);
            // Hook all system events from foreground (0x0003) up to the end of the system range (0x00FF)
            m_hHook = WINAPI.SetWinEventHook(0x0003u, 0x00FFu, IntPtr.Zero, foregroundDelegate, 0, 0, 0u);
            if (m_hHook == IntPtr.Zero)
            {
                return false;
            }
            m_delegateHandle = GCHandle.Alloc(foregroundDelegate);
            return true;
        }

        public void Close()
        {
            // Cleared first, so a callback arriving before the unhook finishes does not report
            // anything.
            m_eventDelegate = null;

            // Zeroing the handle after unhooking lets Close run again from Dispose or the
            // finalizer without unhooking twice. The unhook fails off the installing thread, as on
            // the finalizer's; the hook and the pinned delegate then stay.
            if (m_hHook != IntPtr.Zero && WINAPI.UnhookWinEvent(m_hHook))
            {
                m_hHook = IntPtr.Zero;
                m_delegateHandle.Free();
            }
        }

        public IntPtr CurrentForgroundWindow()
        {
            return WINAPI.GetForegroundWindow();
        }

        public IntPtr LastForgroundWindow()
        {
            return lastActiveWindow;
        }

        

        public void CheckForgroundWindow(IntPtr hwnd)
        {
            StringBuilder lpClassName = new StringBuilder(256);
            WINAPI.GetClassName(hwnd, lpClassName, 100);

            StringBuilder lpCaption = new StringBuilder(256);
            WINAPI.GetWindowText(hwnd, lpCaption, lpCaption.Capacity);
            
            String className = lpClassName.ToString();
            String titleName = lpCaption.ToString();

            // Skip our own windows and office tool windows
            if (m_FormHandle == hwnd ||
                m_OverlayHandle == hwnd ||
                className == "Net UI Tool Window")
                return;


            ActiveWinInfo winInfo = new ActiveWinInfo();
            uint pid = 0;
            System.Diagnostics.Process currProc = null;

            // Default window type (not detected as PowerPoint,Excel,Word)
            winInfo.type = ACTIVEWINDOWTYPE.WINTYPE_NORMAL;


            // When the owner process cannot be found, the info is still reported below, typed
            // WINTYPE_NORMAL with no handle or names filled in.
            if (WINAPI.GetWindowThreadProcessId(hwnd, out pid) > 0)
            {
                // Exclude our application window handle
                if (System.Diagnostics.Process.GetCurrentProcess().Id == pid)
                    return;


                winInfo.type = INFRA.MSAutomation.MSOfficeControl.GetMSOfficeTypeByProcessID((int)pid, out currProc);

                // PowerPoint Slide Show Mode
                if (winInfo.type == ACTIVEWINDOWTYPE.WINTYPE_POWERPOINT &&
                    className == "screenClass")
                {
                    // Set WINTYPE_SLIDESHOW
                    winInfo.type = ACTIVEWINDOWTYPE.WINTYPE_SLIDESHOW;
                    DebugUtil.LOGGING("Process MainWindow Handle:" + currProc.MainWindowHandle + " screenClass Handle:" + hwnd);
                }


                // Only here does the last window advance, so prevHandle always refers to a window
                // whose process was resolved.
                if (currProc != null)
                {
                    winInfo.activeProcessObj = currProc;

                    IntPtr prevHandle = lastActiveWindow;
                    lastActiveWindow = hwnd;
                    winInfo.handle = hwnd;
                    winInfo.className = className;
                    winInfo.titleName = titleName;
                    winInfo.prevHandle = prevHandle;
                }

            }





            if (winInfo != null && m_eventDelegate != null)
                m_eventDelegate(winInfo);
        }

        
        public void WinForegroundEventProc(IntPtr hWinEventHook, uint eventType,
        IntPtr hwnd, int idObject, int idChild, uint dwEventThread, uint dwmsEventTime)
        {
            switch (eventType)
            {
                // Capture end: re-check the current foreground window
                case 0x0009:
                    CheckForgroundWindow(WINAPI.GetForegroundWindow());
                    break;
                // Menu, capture start, dialog, scrolling and switch events are ignored
                case 0x0004:
                case 0x0005:
                case 0x0006:
                case 0x0007:
                case 0x0008:
                case 0x0010:
                case 0x0011:
                case 0x0012:
                case 0x0013:
                case 0x0014:
                case 0x0015:
                    break;
                // Covers the foreground event and every other event in the hooked range not listed
                // above. The window in front is checked, not the one that raised the event, which
                // may be a background window being minimized.
                default:
                    CheckForgroundWindow(WINAPI.GetForegroundWindow());
                    break;
            }
        }

        

        bool _disposed;
    }
}
