/*
 * Code-behind for a browser-style tool window whose buttons either raise plain events (refresh,
 * back, forward, home, shot) for an outside subscriber to handle, or write a URL into the
 * ToolWebWindowViewModel held as DataContext. The URL comes from the text box on Enter or the
 * navigate button, from Config.HomeUrl on load, and from Config.HomeUrl again when the toolbar is
 * shown after Engine.IsHomepageRefresh was set.
 */
using SmartBoard.Common;
using static SmartBoard.Model.Common;
using SmartBoard.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;


namespace SmartBoard.UI.ToolWindows
{
    
    public partial class ToolWebWindow : Component.ToolWindow
    {
        public event EventHandler<EventArgs> CloseWindow;
        public event EventHandler<EventArgs> Home;
        public event EventHandler<EventArgs> Back;
        public event EventHandler<EventArgs> Forward;
        public event EventHandler<EventArgs> Refresh;
        public event EventHandler<EventArgs> Shot;
        
        public ToolWebWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only a hide the user started raises CloseWindow, so a hide from code reaches the base
        /// class without notifying subscribers.
        /// </summary>
        public override void HideToolbar(bool isUserClick)
        {
            if (isUserClick && CloseWindow != null)
            {
                CloseWindow(this, new EventArgs());
            }
            base.HideToolbar(isUserClick);
        }

        private void txtUrl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Navigate();
            }
        }

        /// <summary>
        /// Navigation is only an assignment to the view model's Url. DataContext must be a
        /// ToolWebWindowViewModel or the cast throws, and the box text is passed as typed, an empty
        /// string included.
        /// </summary>
        private void Navigate()
        {
            ToolWebWindowViewModel vm = (ToolWebWindowViewModel)this.DataContext;
            vm.Url = txtUrl.Text;
        }

        private void btnNavigate_Click(object sender, RoutedEventArgs e)
        {
            Navigate();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the button does nothing; each toolbar event below is guarded by
            // the same null check.
            if (Refresh != null)
            {
                Refresh(this, new EventArgs());
            }
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (Back != null)
            {
                Back(this, new EventArgs());
            }
        }

        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            if (Forward != null)
            {
                Forward(this, new EventArgs());
            }
        }

        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            if (Home != null)
            {
                Home(this, new EventArgs());
            }
        }

        private void btnShot_Click(object sender, RoutedEventArgs e)
        {
            if (Shot != null)
            {
                Shot(this, new EventArgs());
            }
        }

        private void ToolWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ToolWebWindowViewModel vm = (ToolWebWindowViewModel)this.DataContext;
            vm.Url = Config.HomeUrl;
        }

        public override void ShowControlToolbar()
        {
            base.ShowControlToolbar();

            // The flag is cleared before the reset, so one setting of it sends the window home
            // once instead of on every later toolbar show.
            if (Engine.IsHomepageRefresh)
            {
                Engine.IsHomepageRefresh = false;

                ToolWebWindowViewModel vm = (ToolWebWindowViewModel)this.DataContext;
                vm.Url = Config.HomeUrl;
            }
        }
    }
}
