using System;

namespace INFRA
{
    public delegate void activeWinDelegate(ActiveWinInfo info);

    /// <summary>
    /// None is the same value as WINTYPE_NORMAL, a window that is not office; 0 is also the
    /// default a fresh field starts at.
    /// </summary>
    public enum ACTIVEWINDOWTYPE
    {
        WINTYPE_NORMAL = 0,
        None = WINTYPE_NORMAL,
        WINTYPE_POWERPOINT,
        WINTYPE_EXCEL,
        WINTYPE_WORD,
        WINTYPE_SLIDESHOW,
    }

    /// <summary>
    /// One foreground window as ForegroundClass reports it. Handle, names and prevHandle are set
    /// only when the owner process was found.
    /// </summary>
    public class ActiveWinInfo
    {
        public ACTIVEWINDOWTYPE type;
        public System.Diagnostics.Process activeProcessObj;
        public IntPtr handle;
        public IntPtr prevHandle;
        public string className;
        public string titleName;
    }
}
