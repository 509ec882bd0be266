/*
 * Modal dialog for choosing a custom pen colour and size. The pen and text tool windows open it
 * with ShowDialog and read ModalResult once it returns.
 */
using SmartBoard.ViewModel;
using SmartBoard.UI.Component;
using System.Windows;
using System.Windows.Input;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolPenCustomWindow : ToolWindow
    {
        public ToolPenCustomWindow()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            HideToolbar(true);
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Set before hiding, so the caller sees true only on confirm; cancel leaves it unset.
            this.ModalResult = true;
            HideToolbar(true);
        }

        private void Border_StylusDown(object sender, StylusDownEventArgs e)
        {
            e.Handled = true;
        }
    }
}
