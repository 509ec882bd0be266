using SmartBoard.UI.Component;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolEraseWindow : ToolWindow
    {
        public ToolEraseWindow()
        {
            InitializeComponent();
        }
    }
}
