/*
 * Helpers shared by the selection controls: finding the enclosing ExtendedInkCanvas, launching the
 * Windows touch keyboard, and letting the dispatcher drain its queue once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;


namespace ExtendedInkCanvas.Common
{
    public static class Utils
    {
        internal static ExtendedInkCanvas GetInkCanvas(DependencyObject obj)
        {
            // Starts from the parent, not obj itself. If no ExtendedInkCanvas is above, GetParent
            // eventually returns null and the next call throws.
            do
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            while (!(obj is ExtendedInkCanvas));

            return (ExtendedInkCanvas) obj;
        }

        public static void ShowKeyboard()
        {
            // The path is built from the system drive, so it expects Common Files under Program
            // Files on that drive.
            var pfiles = Environment.ExpandEnvironmentVariables(@"%systemdrive%\Program Files\Common Files\");
            string fullName = Path.Combine(pfiles, "microsoft shared", "ink", @"tabtip.exe");
            Process.Start(new ProcessStartInfo(fullName));
        }

        public static void DoEvent()
        {
            var frame = new DispatcherFrame();

            // A background-priority callback ends the nested frame, so PushFrame returns once
            // queued work of higher priority has run. InvalidOperationException from PushFrame,
            // for example while dispatcher processing is disabled, is ignored.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
            try
            {
                Dispatcher.PushFrame(frame);
            }
            catch (InvalidOperationException)
            {
            }
        }

        private static object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
    }
}
