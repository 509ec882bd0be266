/*
 * Remove tool window that hides itself with HideToolbar(false). Its restore button then also
 * raises ToolRestoreClicked.
 */
using System;
using System.Windows;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolRemoveWindow
    {
        public event EventHandler<EventArgs> ToolRestoreClicked;

        public ToolRemoveWindow()
        {
            InitializeComponent();
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            HideToolbar(false);
        }

        private void btnRestoreScene_Click(object sender, RoutedEventArgs e)
        {
            HideToolbar(false);
            // Hiding is done before subscribers run. With no subscribers the event is null and
            // nothing is raised.
            if (ToolRestoreClicked != null)
            {
                ToolRestoreClicked(this, new EventArgs());
            }

        }
    }
}
