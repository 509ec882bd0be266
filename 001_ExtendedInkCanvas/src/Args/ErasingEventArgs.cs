/*
 * Carries a device id and the stylus points collected for an erase, both settable after the event
 * args are built.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace ExtendedInkCanvas.Args
{
    public class ErasingEventArgs : EventArgs
    {
        public int DeviceId { get; set; }
        public StylusPointCollection Points { get; set; }

        public ErasingEventArgs(int deviceId, StylusPointCollection points)
        {
            this.DeviceId = deviceId;
            this.Points = points;
        }
    }
}
