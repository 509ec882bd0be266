// Stand-in for the touch panel's driver, a device that cannot be had here: it constructs without
// hardware and, with no device, never raises PalmTouch.
using System;

namespace SmartBoard.External
{
    public class TouchControl
    {
        /// <summary>
        /// A large contact reported by the panel, in the form ExtendedInkCanvas.SendPalmErase takes.
        /// </summary>
        public class PalmTouchEventArgs : EventArgs
        {
            public string Flag { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public event EventHandler<PalmTouchEventArgs> PalmTouch;
    }
}
