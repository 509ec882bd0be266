using SmartBoard.UI.Component;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolCloseWindow : ToolWindow
    {
        public ToolCloseWindow()
        {
            InitializeComponent();
        }
    }
}
