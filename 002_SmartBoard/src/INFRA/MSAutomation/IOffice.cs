using System;

namespace INFRA.MSAutomation
{
    /// <summary>
    /// One connected office window, as ExternalControl drives it.
    /// </summary>
    public interface IOffice : IDisposable
    {
        int OfficeProcessID { get; }
        IntPtr GetNativeWindowHandle();
        bool InquiryUIAutomation(int nativeWindowHandle = 0);
        bool SelectDrawType(E_DRAW_TYPE eDrawType);
        bool SelectColor(PEN_COLOR_TYPE eColorType);
        bool CommandAction(E_ACTION_TYPE eActionType);
    }
}
