using SmartBoard.ViewModel;
using SmartBoard.UI.Component;
using System.Windows;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolConfigWindow : ToolWindow
    {
        /// <summary>
        /// The pen and erase palettes in config mode: a pick goes to this window's view model only.
        /// </summary>
        private ToolPenWindow _toolPenWindow = new ToolPenWindow();
        private ToolEraseWindow _toolEraseWindow = new ToolEraseWindow();

        public ToolConfigWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ToolConfigWindowViewModel viewModel = (ToolConfigWindowViewModel)DataContext;

            _toolPenWindow.DataContext = new ToolPenWindowViewModel(viewModel);
            _toolPenWindow.Owner = this;
            _toolPenWindow.Show();

            _toolEraseWindow.DataContext = new ToolEraseWindowViewModel(viewModel);
            _toolEraseWindow.Owner = this;
            _toolEraseWindow.Show();
        }

        private void btnPen1_Click(object sender, RoutedEventArgs e)
        {
            ((ToolPenWindowViewModel)_toolPenWindow.DataContext).UpdateToolWindow(1);
            _toolPenWindow.ShowToolbar((FrameworkElement)sender);
        }

        private void btnPen2_Click(object sender, RoutedEventArgs e)
        {
            ((ToolPenWindowViewModel)_toolPenWindow.DataContext).UpdateToolWindow(2);
            _toolPenWindow.ShowToolbar((FrameworkElement)sender);
        }

        private void btnEraser_Click(object sender, RoutedEventArgs e)
        {
            _toolEraseWindow.ShowToolbar((FrameworkElement)sender);
        }

        /// <summary>
        /// Every show reloads the view model from Config, so Apply writes back what was loaded.
        /// </summary>
        public override void ShowControlToolbar()
        {
            base.ShowControlToolbar();
            ToolConfigWindowViewModel viewModel = (ToolConfigWindowViewModel)DataContext;
            viewModel.Refresh();
        }
    }
}
