using System.Windows;
using SmartBoard.UI.Component;
using static SmartBoard.Model.Common;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolCloseWindow : ToolWindow
    {
        public ToolCloseWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A cancelled or failed save leaves the board open.
        /// </summary>
        private void btnSaveAndExit_Click(object sender, RoutedEventArgs e)
        {
            if (Engine.SaveDocument(Common.Utils.TopWindow))
            {
                Engine.Exit();
            }
        }

        private void btnNoSaveAndExit_Click(object sender, RoutedEventArgs e)
        {
            Engine.Exit();
        }

        private void btnExitCancel_Click(object sender, RoutedEventArgs e)
        {
            HideToolbar(true);
        }
    }
}
