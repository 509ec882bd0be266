/*
 * Print tool window whose cancel and print buttons both end with HideToolbar(true). It refreshes
 * its ToolPrintEmailWindowViewModel each time the control toolbar is shown.
 */
using SmartBoard.ViewModel;
using SmartBoard.UI.Component;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SmartBoard.UI.ToolWindows
{
    /// <summary>
    /// ToolPrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ToolPrintWindow : ToolWindow
    {
        public ToolPrintWindow()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.HideToolbar(true);
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            this.HideToolbar(true);
        }

        public override void ShowControlToolbar()
        {
            // The base showing runs first, then the view model refreshes. DataContext must be a
            // ToolPrintEmailWindowViewModel, or the cast throws.
            base.ShowControlToolbar();
            ToolPrintEmailWindowViewModel viewModel = (ToolPrintEmailWindowViewModel)DataContext;
            
          
            viewModel.Refresh();
        }

        private void RadioButton_TouchDown(object sender, TouchEventArgs e)
        {

        }

        private void RadioButton_StylusDown(object sender, StylusDownEventArgs e)
        {

            // Handled stops the stylus press from bubbling to parent elements.
            e.Handled = true;
        }
    }
}
