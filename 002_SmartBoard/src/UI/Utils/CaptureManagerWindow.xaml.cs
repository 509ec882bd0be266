/*
 * A movable, resizable frame window that marks a screen region for capture. Eight edge and corner
 * thumbs share one drag handler that moves and resizes the window. The capture button turns the
 * window's current bounds into a rectangle, grabs that area through Common.Utils.CaptureArea,
 * stores the bytes in CapturedBuffer and closes. A caller reads CapturedBuffer after the window
 * closes, and it stays null if the window is closed without capturing.
 */
using SmartBoard.Language;
using System.Windows;
using System.Windows.Controls.Primitives;
using SmartBoard.UI.Component;

namespace SmartBoard.UI.Utils
{
    public partial class CaptureManagerWindow : Window
    {
        public byte[] CapturedBuffer;
        public CaptureManagerWindow()
        {
            InitializeComponent();
            thumbTopLeft.DragDelta += new DragDeltaEventHandler(thumbResize_DragDelta);
            thumbTopCenter.DragDelta += new DragDeltaEventHandler(thumbResize_DragDelta);
            thumbTopRight.DragDelta += new DragDeltaEventHandler(thumbResize_DragDelta);
            thumbMiddleLeft.DragDelta += new DragDeltaEventHandler(thumbResize_DragDelta);
            thumbMiddleRight.DragDelta += new DragDeltaEventHandler(thumbResize_DragDelta);
            thumbBottomLeft.DragDelta += new DragDeltaEventHandler(thumbResize_DragDelta);
            thumbBottomCenter.DragDelta += new DragDeltaEventHandler(thumbResize_DragDelta);
            thumbBottomRight.DragDelta += new DragDeltaEventHandler(thumbResize_DragDelta);
        }

        /// <summary>
        /// The thumb's Name picks which edges move. For a top or left edge the position shifts by
        /// the drag and the size changes by the opposite amount, so the far edge stays put. For
        /// example, dragging thumbTopLeft by (-10, 5) gives Left -10, Width +10, Top +5 and Height
        /// -5. A sender whose name matches none of the eight leaves every value unchanged.
        /// </summary>
        void thumbResize_DragDelta(object sender, DragDeltaEventArgs e)
        {

            double _width = this.Width;
            double _height = this.Height;
            double _x = Left;
            double _y = Top;

            FrameworkElement frameworkElement = (FrameworkElement)sender;

            if (frameworkElement.Name == "thumbTopLeft")
            {
                _y += e.VerticalChange;
                _height += e.VerticalChange * -1;
                _x += e.HorizontalChange;
                _width += e.HorizontalChange * -1;
            }
            else if (frameworkElement.Name == "thumbTopCenter")
            {
                _y += e.VerticalChange;
                _height += e.VerticalChange * -1;
            }
            else if (frameworkElement.Name == "thumbTopRight")
            {
                _y += e.VerticalChange;
                _height += e.VerticalChange * -1;
                _width += e.HorizontalChange;
            }
            else if (frameworkElement.Name == "thumbMiddleLeft")
            {
                _x += e.HorizontalChange;
                _width += e.HorizontalChange * -1;
            }
            else if (frameworkElement.Name == "thumbMiddleRight")
            {
                _width += e.HorizontalChange;
            }
            else if (frameworkElement.Name == "thumbBottomLeft")
            {
                _x += e.HorizontalChange;
                _width += e.HorizontalChange * -1;
                _height += e.VerticalChange;
            }
            else if (frameworkElement.Name == "thumbBottomCenter")
            {
                _height += e.VerticalChange;
            }
            else if (frameworkElement.Name == "thumbBottomRight")
            {
                _width += e.HorizontalChange;
                _height += e.VerticalChange;
            }

            // Size and position are committed together, and only when the new size is strictly
            // above the minimum. A drag that would go too small leaves that axis untouched instead
            // of moving the edge while the size is held.
            if (_height > this.MinHeight)
            {
                this.Height = _height;
                Top = _y;
            }

            if (_width > this.MinWidth)
            {
                this.Width = _width;
                Left = _x;
            }
        }

        private void thumbMove_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Left += e.HorizontalChange;
            Top += e.VerticalChange;
        }

        private void btnCapture_Click(object sender, RoutedEventArgs e)
        {
            // Hiding first keeps the frame itself out of the captured pixels.
            Hide();

            Rect area = new Rect(Left, Top, Width, Height);

            CapturedBuffer = Common.Utils.CaptureArea(area);

            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
