using System;
using System.Diagnostics;

namespace INFRA.MSAutomation
{
    /// <summary>
    /// Entry point for office control: ConnectApp (from OfficeBaseWrapper) makes the wrapper for
    /// a window, and GetMSOfficeTypeByProcessID sorts a process by its program.
    /// </summary>
    public class MSOfficeControl : OfficeBaseWrapper
    {
        /// <summary>
        /// proc is set for every pid that still runs, office or not. A PowerPoint process reads
        /// as WINTYPE_POWERPOINT; ForegroundClass turns its show window ("screenClass") into
        /// WINTYPE_SLIDESHOW.
        /// </summary>
        public static ACTIVEWINDOWTYPE GetMSOfficeTypeByProcessID(int pid, out Process proc)
        {
            proc = null;
            try
            {
                proc = Process.GetProcessById(pid);
            }
            catch (ArgumentException)
            {
                return ACTIVEWINDOWTYPE.WINTYPE_NORMAL;
            }

            switch (proc.ProcessName.ToUpperInvariant())
            {
                case "POWERPNT":
                    return ACTIVEWINDOWTYPE.WINTYPE_POWERPOINT;
                case "WINWORD":
                    return ACTIVEWINDOWTYPE.WINTYPE_WORD;
                case "EXCEL":
                    return ACTIVEWINDOWTYPE.WINTYPE_EXCEL;
                default:
                    return ACTIVEWINDOWTYPE.WINTYPE_NORMAL;
            }
        }
    }
}
