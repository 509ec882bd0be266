using SmartBoard.UI.Component;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolBackgroundWindow : ToolWindow
    {
        public ToolBackgroundWindow()
        {
            InitializeComponent();
        }
    }
}
