using SmartBoard.UI.Component;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolEmailWindow : ToolWindow
    {
        public ToolEmailWindow()
        {
            InitializeComponent();
        }
    }
}
