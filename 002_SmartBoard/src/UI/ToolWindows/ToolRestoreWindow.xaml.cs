/*
 * Restore tool window whose cancel button only calls HideToolbar(false).
 */
using System.Windows;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolRestoreWindow 
    {
        public ToolRestoreWindow()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.HideToolbar(false);
        }
    }
}
