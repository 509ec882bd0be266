using SmartBoard.UI.Component;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolConfigWindow : ToolWindow
    {
        public ToolConfigWindow()
        {
            InitializeComponent();
        }
    }
}
