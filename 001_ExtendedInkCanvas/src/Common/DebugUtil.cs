/*
 * Static debugging helpers gated by the _DEBUG_ON_ switch. INIT sets up trace listeners once,
 * STYLUS_LOG builds a description of integer, stylus or mouse input, and the assertion helpers
 * pass a failed check to LOGGING with an "[ERROR]" prefix.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;

namespace ExtendedInkCanvas.Common
{
    public class DebugUtil
    {
        /// <summary>
        /// Master switch. While it is false, INIT does no setup and returns false, so STYLUS_LOG
        /// returns before inspecting its argument.
        /// </summary>
        static private Boolean _DEBUG_ON_ = false;
        static private Boolean _bInit = false;

        static public Boolean IsDebugOn
        {
            get { return _DEBUG_ON_; }
        }

        static private Boolean INIT()
        {
            // Setup runs at most once: it replaces every existing trace listener with a console
            // listener and a listener writing Logs.txt in the working directory, with auto-flush
            // on.
            if (_DEBUG_ON_ && !_bInit)
            {
                Trace.Listeners.Clear();
                Trace.Listeners.Add(new ConsoleTraceListener());
                Trace.Listeners.Add(new TextWriterTraceListener("Logs.txt"));
                Trace.AutoFlush = true;
                _bInit = true;
            }

            // Reports whether setup has happened; STYLUS_LOG uses this as its gate.
            return _bInit;
        }

        static public void LOGGING(String strlogMsg)
        {
            INIT();
        }

        static public void STYLUS_LOG(String strLog, Object objStylus)
        {
            if( !INIT() )
            {
                return;
            }

            if( null == objStylus)
            {
                return;
            }

            string msg = null;
            var type = objStylus.GetType();
            msg = type.FullName;
            // Matching is on the exact runtime type name. StylusDownEventArgs hits only its own
            // case, not the StylusEventArgs one, and any unlisted type leaves just its name in
            // msg.
            switch( type.FullName )
            {
                case "System.Int32":
                {
                    var val = (int)objStylus;
                    msg += " Int32:" + val;
                    break;
                }

                case "System.Windows.Input.StylusPlugIns.RawStylusInput":
                {
                    var raw = objStylus as RawStylusInput;
                    msg += " StylusDeviceId:" + raw.StylusDeviceId +
                         " TabletDeviceId:" + raw.TabletDeviceId;
                    break;
                }

                case "System.Windows.Input.MouseButtonEventArgs":
                {
                    var mouse = objStylus as MouseButtonEventArgs;
                    msg += " : " + mouse.ToString();
                    break;
                }

                case "System.Windows.Input.MouseEventArgs":
                {
                    var mouse = objStylus as MouseEventArgs;
                    msg += " : " + mouse.ToString();
                    break;
                }

                case "System.Windows.Input.StylusEventArgs":
                {
                    var args = objStylus as StylusEventArgs;
                    msg += " StylusDevice: " + args.StylusDevice.Id + " " + args.ToString();
                    break;
                }

                case "System.Windows.Input.StylusDownEventArgs":
                {
                    var args = objStylus as StylusDownEventArgs;
                    msg += " StylusDevice: " + args.StylusDevice.Id + " " + args.ToString();
                    break;
                }
            }
        }

        static public void ASSERT(bool isCheck, string strAssertMsg)
        {
            // Logs only when the check is false.
            if (!isCheck)
            {
                LOGGING("[ERROR]" + strAssertMsg);
            }
        }

        static public bool IS_TRUE(bool isTrueCheck, string a_strAssertMsg)
        {
            ASSERT(isTrueCheck, a_strAssertMsg);

            return isTrueCheck;
        }

        /// <summary>
        /// Logs when the condition is true but still returns the condition unchanged, so
        /// IS_FAILE(true, m) logs m and returns true.
        /// </summary>
        static public bool IS_FAILE(bool isTrueCheck, string a_strAssertMsg)
        {
            ASSERT(!isTrueCheck, a_strAssertMsg);

            return isTrueCheck;
        }
    }
}
