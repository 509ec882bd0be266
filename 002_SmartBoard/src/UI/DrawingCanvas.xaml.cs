/*
 * Hosts the ink canvas inside scroll viewers and registers the canvas and scroll viewer with the
 * shared Model.Common.Engine when constructed. After that it keeps engine and canvas state in step
 * with UI events: scroll changes are stored as fractions on the selected scene, size changes feed
 * the canvas window size or re-run positioning, and canvas selection and keyboard requests are
 * passed on.
 */
using ExtendedInkCanvas.Args;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SmartBoard.UI
{
    /// <summary>
    /// Логика взаимодействия для DrawingCanvas.xaml
    /// </summary>
    public partial class DrawingCanvas : UserControl
    {
        public event EventHandler<SelectionChangedArgs> SelectionChanged;
        public DrawingCanvas()
        {
            InitializeComponent();
            // This must come after InitializeComponent, because ink and scroll are only created
            // there.
            Model.Common.Engine.InkCanvas = ink;
            Model.Common.Engine.ScrollViewer = scroll;
        }

        private void scroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Offsets are stored as fractions of the scrollable range, so offset 150 of 300 gives
            // 0.5. When nothing can scroll, 0/0 gives NaN, which is reset to 0 below.
            double voffset = e.VerticalOffset / (scroll).ScrollableHeight;
            double hoffset = e.HorizontalOffset / (scroll).ScrollableWidth;
            if (Double.IsNaN(voffset))
                voffset = 0;
            if (Double.IsNaN(hoffset))
                hoffset = 0;
            Model.Common.Engine.NowDocumentModel.SelectedTab.SelectedScene.ScrollVerticalOffset = voffset;
            Model.Common.Engine.NowDocumentModel.SelectedTab.SelectedScene.ScrollHorizontalOffset = hoffset;
        }

        private void ink_SelectionChanged(object sender, SelectionChangedArgs e)
        {
            // The canvas is passed on as the sender.
            if (SelectionChanged != null) SelectionChanged(sender, e);
        }

        private void gridSize_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ink.WindowWidth = e.NewSize.Width;
            ink.WindowHeight = e.NewSize.Height;
        }

        private void UpdatePosition()
        {
            this.UpdateLayout();
            scrollWindow.UpdateLayout();
            Common.Utils.DoEvent();
            Common.Utils.DoEvent();
            // The view resets to the left edge and scrolls fully right only when both IsHalf and
            // IsRightToolbar are set.
            scrollWindow.ScrollToHorizontalOffset(0);
            if (Model.Common.Engine.IsHalf && Model.Common.Engine.IsRightToolbar)
            {
                scrollWindow.ScrollToHorizontalOffset(scrollWindow.ScrollableWidth);
            }
        }

        private void ink_OnShowKeyboard(object sender, EventArgs e)
        {
            if (Model.Common.Config.UseTouchKeyboard)
            {
                Common.Utils.ShowKeyboard();
            }
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePosition();
        }
    }
}
