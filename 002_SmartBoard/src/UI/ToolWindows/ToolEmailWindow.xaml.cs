using SmartBoard.ViewModel;
using SmartBoard.UI.Component;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolEmailWindow : ToolWindow
    {
        public ToolEmailWindow()
        {
            InitializeComponent();
        }

        public override void ShowControlToolbar()
        {
            base.ShowControlToolbar();
            ToolPrintEmailWindowViewModel viewModel = (ToolPrintEmailWindowViewModel)DataContext;
            viewModel.Refresh();
        }
    }
}
