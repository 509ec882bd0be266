/*
 * The only handler, for cancel, calls HideToolbar(true), the same argument the print and pen
 * custom cancel buttons pass.
 */
using System.Windows;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolShotWindow 
    {
        public ToolShotWindow()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.HideToolbar(true);
        }
    }
}
