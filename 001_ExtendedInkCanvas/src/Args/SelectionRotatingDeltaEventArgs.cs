/*
 * Snapshot of a rotation drag. GroupSelectionArea fixes the centre, start vector and start angle
 * when the drag begins, and sets CurrentPoint to the pointer position on each delta.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace ExtendedInkCanvas.Args
{
    public class SelectionRotatingDeltaEventArgs : EventArgs
    {
        public Point CenterPoint { get; set; }
        public Point CurrentPoint { get; set; }
        /// <summary>
        /// Runs from CenterPoint to the pointer at drag start, with both points in the parent
        /// canvas's coordinates.
        /// </summary>
        public Vector StartVector { get; set; }
        public double StartAngle { get; set; }
        public DragDeltaEventArgs DragDelta { get; set; }

        public SelectionRotatingDeltaEventArgs(double startAngle,
            Point centerPoint,
            Point currentPoint,
            Vector startVector,
            DragDeltaEventArgs e)
        {
            StartAngle = startAngle;
            CenterPoint = centerPoint;
            CurrentPoint = currentPoint;
            StartVector = startVector;
            DragDelta = e;
        }
    }
}
