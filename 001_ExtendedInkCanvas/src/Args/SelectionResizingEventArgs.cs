/*
 * Pairs a resize drag delta with the handle that produced it; GroupSelectionArea maps each of its
 * eight resize thumbs by name to one ResizeModes value.
 */
using System;
using System.Windows.Controls.Primitives;

namespace ExtendedInkCanvas.Args
{
    public class SelectionResizingEventArgs : EventArgs
    {
        /// <summary>
        /// Four corners and four edge midpoints, one value per resize thumb.
        /// </summary>
        public enum ResizeModes
        {
            TopLeft,
            TopCenter,
            TopRight,
            MiddleLeft,
            MiddleRight,
            BottomLeft,
            BottomCenter,
            BottomRight
        }

        public ResizeModes ResizeMode { get; set; }
        public DragDeltaEventArgs DragDeltaEventArgs { get; set; }

        public SelectionResizingEventArgs(ResizeModes mode, DragDeltaEventArgs e)
        {
            ResizeMode = mode;
            DragDeltaEventArgs = e;
        }
    }
}
