/*
 * Text tool window that opens ToolPenCustomWindow in colour-only mode. On confirm it copies the
 * chosen UserColor into the ToolTextWindowViewModel's CustomColor.
 */
using System.Windows;
using SmartBoard.ViewModel;
using System.Windows.Input;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolTextWindow
    {
        public ToolTextWindow()
        {
            InitializeComponent();
        }

        private void btnCustom_Click(object sender, RoutedEventArgs e)
        {
            ToolPenCustomWindow win = new ToolPenCustomWindow();
            win.IsModal = true;
            // Both modal anchors point at this window itself, whereas the pen window anchors the
            // dialog to its button.
            win.ModalTarget = this;
            win.ModalTargetControl = this;

            ToolPenCustomWindowViewModel viewModel = (ToolPenCustomWindowViewModel)win.DataContext;
            viewModel.IsColorOnly = true;

            win.ShowDialog();
            if (win.ModalResult)
            {
                ToolTextWindowViewModel vm = (ToolTextWindowViewModel)DataContext;

                vm.CustomColor = viewModel.UserColor;


            }

        }

        private void cbFonts_StylusDown(object sender, StylusDownEventArgs e)
        {
            // Handled keeps the font box's stylus press from reaching parent elements.
            e.Handled = true;
        }
    }

}
