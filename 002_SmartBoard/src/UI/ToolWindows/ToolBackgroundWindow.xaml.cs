using System.Windows;
using SmartBoard.UI.Component;
using SmartBoard.ViewModel;
using static SmartBoard.Model.Common;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolBackgroundWindow : ToolWindow
    {
        public ToolBackgroundWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The button's Tag is the background: a pack URI of an image or a "#AARRGGBB" colour.
        /// </summary>
        private void btnBackground_Click(object sender, RoutedEventArgs e)
        {
            SetBackground((string)((FrameworkElement)sender).Tag);
        }

        private void btnColor_Click(object sender, RoutedEventArgs e)
        {
            ToolPenCustomWindow win = new ToolPenCustomWindow();
            win.IsModal = true;
            win.ModalTarget = this;
            win.ModalTargetControl = this;

            ToolPenCustomWindowViewModel viewModel = (ToolPenCustomWindowViewModel)win.DataContext;
            viewModel.IsColorOnly = true;

            win.ShowDialog();
            if (win.ModalResult)
            {
                SetBackground(viewModel.UserColor);
            }
        }

        private void btnImageFile_Click(object sender, RoutedEventArgs e)
        {
            HideToolbar(false);
            var fileDialog = new Microsoft.Win32.OpenFileDialog();
            fileDialog.Filter = Lang.StringData["ImageFile"] + "|*.jpg;*.png";
            if (fileDialog.ShowDialog(Common.Utils.TopWindow) == true)
            {
                Engine.InkCanvas.SetBackground2(fileDialog.FileName);
                Engine.InkCanvas.CreateThumbRender(true);
            }
        }

        /// <summary>
        /// An image file set through SetBackground2 lies over Background, so it is dropped.
        /// </summary>
        private void SetBackground(string background)
        {
            HideToolbar(false);
            var dataModel = Engine.NowDocumentModel.SelectedTab.SelectedScene.DataModel;
            dataModel.Background = background;
            dataModel.BackgroundBuffer = null;
            Engine.InkCanvas.CreateThumbRender(true);
        }
    }
}
