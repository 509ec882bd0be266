/*
 * Code-behind for the image tool popup: each of its three buttons closes the popup through the
 * inherited HideToolbar(false) and does nothing else here.
 */
using System.Windows;
using System.Windows.Controls;
using SmartBoard.Common;
using SmartBoard.Model;
using static SmartBoard.Model.Common;
using SmartBoard.UI.Component;
using Common = SmartBoard.Model.Common;
using MessageBox = System.Windows.MessageBox;

namespace SmartBoard.UI.ToolWindows
{
    /// <summary>
    /// ToolImageWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 
    public partial class ToolImageWindow : ToolWindow
    {
        public ToolImageWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All three handlers share this one call, so the popup closes whichever option is chosen.
        /// </summary>
        private void btnImage_Click(object sender, RoutedEventArgs e)
        {
            HideToolbar(false);
        }

        private void btnCapture_Click(object sender, RoutedEventArgs e)
        {
            HideToolbar(false);
        }

        private void btnCaptureArea_Click(object sender, RoutedEventArgs e)
        {
            HideToolbar(false);
        }
    }
}
