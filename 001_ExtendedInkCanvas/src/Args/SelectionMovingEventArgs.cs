/*
 * Wraps a move-thumb drag delta together with whether one object is selected; both selection area
 * controls pass it to RaiseSelectionMoving.
 */
using System;
using System.Windows.Controls.Primitives;

namespace ExtendedInkCanvas.Args
{
    public class SelectionMovingEventArgs : EventArgs
    {
        public bool IsSingle { get; set; }

        public DragDeltaEventArgs DragDeltaEvent { get; set; }

        public SelectionMovingEventArgs(
            bool isSingle,
            DragDeltaEventArgs e)
        {
            IsSingle = isSingle;
            DragDeltaEvent = e;
        }
    }
}
