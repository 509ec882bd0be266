/*
 * Lets a drag on a Thumb pan the shared Engine.ScrollViewer, scaling the drag distance by the
 * selected scene's zoom.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using static SmartBoard.Model.Common;

namespace SmartBoard.UI.Component
{
    /// <summary>
    /// ZoomArea.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZoomArea : UserControl
    {
        /// <summary>
        /// 생성자
        /// </summary>
        public ZoomArea()
        {
            InitializeComponent();
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Both axes are scaled the same way; for example, a 10-unit drag at Zoom 2 moves the
            // offset by 20.
            Engine.ScrollViewer.ScrollToHorizontalOffset(Engine.ScrollViewer.HorizontalOffset + e.HorizontalChange * Engine.NowDocumentModel.SelectedTab.SelectedScene.Zoom);
            Engine.ScrollViewer.ScrollToVerticalOffset(Engine.ScrollViewer.VerticalOffset + e.VerticalChange * Engine.NowDocumentModel.SelectedTab.SelectedScene.Zoom);
        }
    }
}
