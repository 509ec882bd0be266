using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ExtendedInkCanvas.Common;

namespace INFRA.MSAutomation
{
    /// <summary>
    /// A PowerPoint slide show window. It has no ribbon: tools and pointer are chosen by the
    /// show's own keys, sent to the show window that ExternalControl has brought to the front.
    /// </summary>
    public class SlideShowWrapper : OfficeBaseWrapper
    {
        private IntPtr _showHandle;

        public SlideShowWrapper(ActiveWinInfo activeWinInfo)
        {
            ProcessObject = activeWinInfo.activeProcessObj;
            _appType = E_APP_TYPE.POWERPOINT | GetAppVersion(activeWinInfo.activeProcessObj);
            _showHandle = activeWinInfo.handle;
        }

        public override IntPtr GetNativeWindowHandle()
        {
            return _showHandle;
        }

        /// <summary>
        /// Nothing to look up; the keys need only the window.
        /// </summary>
        public override bool InquiryUIAutomation(int nativeWindowHandle = 0)
        {
            return _showHandle != IntPtr.Zero;
        }

        public override bool SelectDrawType(E_DRAW_TYPE eDrawType)
        {
            switch (eDrawType)
            {
                case E_DRAW_TYPE.PEN:
                    SendKeys.SendWait("^p");
                    break;
                case E_DRAW_TYPE.HIGHLIGHTER:
                    SendKeys.SendWait("^i");
                    break;
                case E_DRAW_TYPE.ERASE:
                    SendKeys.SendWait("^e");
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The show has no key for the ink colour, so it is set on the view of this show window
        /// through the running PowerPoint (COM colour, 0xBBGGRR: the board's white, black, blue
        /// and red).
        /// </summary>
        public override bool SelectColor(PEN_COLOR_TYPE eColorType)
        {
            int[] iColorRGB = new int[] { 0xFFFFFF, 0x000000, 0xFF5200, 0x241CED };
            if (DebugUtil.IS_TRUE(eColorType > PEN_COLOR_TYPE.COLOR_NONE && eColorType < PEN_COLOR_TYPE.COLOR_MAX, "[Error]SelectColor eColorType Range Over"))
            {
                dynamic oPowerPoint = Marshal.GetActiveObject("PowerPoint.Application");
                foreach (dynamic oShowWindow in oPowerPoint.SlideShowWindows)
                {
                    if (new IntPtr((int)oShowWindow.HWND) == _showHandle)
                    {
                        oShowWindow.View.PointerColor.RGB = iColorRGB[(int)eColorType - 1];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pointer and laser have their own keys in a show; ESC, as the base sends for the
        /// pointer, would end the show. Page keys go to the base.
        /// </summary>
        public override bool CommandAction(E_ACTION_TYPE eActionType)
        {
            switch (eActionType)
            {
                case E_ACTION_TYPE.SEND_ARROW:
                    SendKeys.SendWait("^a");
                    return true;
                case E_ACTION_TYPE.SEND_LASER:
                    SendKeys.SendWait("^l");
                    return true;
                default:
                    return base.CommandAction(eActionType);
            }
        }
    }
}
