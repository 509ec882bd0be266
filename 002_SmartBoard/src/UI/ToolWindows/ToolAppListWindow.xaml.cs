/*
 * Application list palette that refreshes its list view model each time it is shown and takes
 * focus once the dispatcher is idle.
 */
using static SmartBoard.Model.Common;
using SmartBoard.UI.Component;
using System;
using System.Windows;
using System.Windows.Input;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolAppListWindow : ToolWindow
    {
        public ToolAppListWindow()
        {
            InitializeComponent();
        }

        public override void ShowControlToolbar()
        {
            // DataContext must be a ToolAppListWindowViewModel; the list refreshes after the
            // window becomes visible.
            base.ShowControlToolbar();
            ((SmartBoard.ViewModel.ToolAppListWindowViewModel)DataContext).Refresh();
            // Deferring Activate and Focus to ApplicationIdle runs them after pending layout and
            // input work, once the window is showing.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                this.Activate();
                this.Focus();
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        private void btnActive_Click(object sender, RoutedEventArgs e)
        {
            // For a non-modal palette the close this attempts is cancelled, so the palette only
            // hides.
            HideToolbar(true);
        }


        public override void HideToolbar(bool isUserClick = false)
        {
            base.HideToolbar(isUserClick);
        }


        private void btnActive_StylusDown(object sender, StylusDownEventArgs e)
        {
        }

        private void btnActive_TouchUp(object sender, TouchEventArgs e)
        {
        }

        private void window_StylusDown(object sender, StylusDownEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Starts explorer.exe as a separate process.
            System.Diagnostics.Process.Start("explorer.exe");
        }
    }
}
