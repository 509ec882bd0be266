/*
 * Hosts a browser control, `web`, in a maximized window that is driven by a separate floating
 * toolbar window, and both windows share one ToolWebWindowViewModel as their DataContext. The
 * toolbar's Home, Back, Forward, Refresh and Shot events are routed to the browser. The
 * view-model's Url property connects the two: changing it makes model_PropertyChanged navigate,
 * and each completed navigation writes the shown address back, with _isNavigated preventing a
 * second load. Shot captures the browser area as the background of a new scene and then closes the
 * window.
 */
using SmartBoard.Common;
using SmartBoard.UI.ToolWindows;
using SmartBoard.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Navigation;

namespace SmartBoard.UI
{
    /// <summary>
    /// WebWindow.xaml 的逻辑
    /// </summary>
    public partial class WebWindow : Window
    {
        /// <summary>
        /// The toolbar is created with this window, shown in Window_Loaded, and closing it closes
        /// this window too.
        /// </summary>
        ToolWebWindow _toolWebWindow = new ToolWebWindow();

        public WebWindow()
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            DataContext = _toolWebWindow.DataContext = new ToolWebWindowViewModel();
            // Each time this window becomes visible again, the toolbar is placed back at (10,
            // 100).
            IsVisibleChanged += WebWindow_IsVisibleChanged;

            // The toolbar only raises these events; the handlers below decide what happens to the
            // browser.
            _toolWebWindow.Home += _toolWebWindow_Home;
            _toolWebWindow.Forward += _toolWebWindow_Forward;
            _toolWebWindow.Back += _toolWebWindow_Back;
            _toolWebWindow.Refresh += _toolWebWindow_Refresh;
            _toolWebWindow.Shot += _toolWebWindow_Shot;
        }

        void WebWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                _toolWebWindow.ShowToolbar(new Point(10, 100));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Maximized;

            var viewModel = this.DataContext as ToolWebWindowViewModel;
            // This cast assumes the constructor's view-model is still the DataContext; any other
            // value makes the assignment throw.
            viewModel.IsVisible = false;

            // This handler is subscribed once the window has loaded, so closing the toolbar also
            // closes this window.
            _toolWebWindow.CloseWindow += _toolWebWindow_CloseWindow;

            _toolWebWindow.Show();
            _toolWebWindow.ShowToolbar(new Point(10, 100));
        }

        void _toolWebWindow_CloseWindow(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The `is` test already rejects null, so only a ToolWebWindowViewModel gets the
            // subscription.
            if (this.DataContext != null && this.DataContext is ToolWebWindowViewModel)
            {
                var viewModel = this.DataContext as ToolWebWindowViewModel;
                viewModel.PropertyChanged += model_PropertyChanged;
            }
        }

        /// <summary>
        /// Set while web_Navigated copies the shown address into the view-model, so that copy
        /// does not navigate again.
        /// </summary>
        private bool _isNavigated;

        void model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // When web_Navigated is writing the shown address back, _isNavigated is true, so only
            // outside changes to Url, such as typed addresses or Home, trigger a navigation.
            if (e.PropertyName == "Url" && !_isNavigated)
            {

                var viewModel = this.DataContext as ToolWebWindowViewModel;
                try
                {
                    // Any exception from Navigate is swallowed, so a bad Url leaves the current
                    // page in place.
                    web.Navigate(viewModel.Url);
                }
                catch { }

            }
        }

        void _toolWebWindow_Refresh(object sender, EventArgs e)
        {
            try
            {
                web.Refresh();
            }
            catch { }
        }

        void _toolWebWindow_Back(object sender, EventArgs e)
        {
            // At either end of the history, Back and Forward do nothing.
            if (web.CanGoBack)
                web.GoBack();
        }

        void _toolWebWindow_Forward(object sender, EventArgs e)
        {
            if (web.CanGoForward)
                web.GoForward();
        }

        void _toolWebWindow_Home(object sender, EventArgs e)
        {
            var viewModel = this.DataContext as ToolWebWindowViewModel;
            // Home does not touch the browser directly; setting Url goes through
            // model_PropertyChanged, which navigates.
            viewModel.Url = Model.Common.Config.HomeUrl;
        }

        #region web

        private void web_Navigating(object sender, NavigatingCancelEventArgs e)
        {
        }

        private void web_Navigated(object sender, NavigationEventArgs e)
        {
            var viewModel = this.DataContext as ToolWebWindowViewModel;
            // Keeps the view-model Url in step with the page actually shown, including back,
            // forward and link clicks, without loading that page again.
            _isNavigated = true;
            viewModel.Url = e.Uri.OriginalString;
            _isNavigated = false;
        }
        #endregion


        /// <summary>
        /// Making the parent the owner keeps the toolbar above that window, and the toolbar
        /// minimizes along with it.
        /// </summary>
        public void ParentLoaded(Window parentWindow)
        {
            this._toolWebWindow.Owner = parentWindow;
        }

        void _toolWebWindow_Shot(object sender, EventArgs e)
        {
            // The toolbar's position is saved, then the toolbar is moved to negative coordinates
            // and hidden so it does not show up in the capture.
            Point lastPoint = new Point(this._toolWebWindow.Left, this._toolWebWindow.Top);
            this._toolWebWindow.Left = -1920;
            this._toolWebWindow.Top = -1080;

            this._toolWebWindow.Hide();

            var webRect = VisualTreeHelper.GetDescendantBounds(this.web);
            // Config.Monitor counts from 1, so Monitor 1 selects AllScreens[0]. The capture uses
            // the browser's rendered width and height, placed at that monitor's top-left corner.
            var monitorBounds = System.Windows.Forms.Screen.AllScreens[Model.Common.Config.Monitor - 1].Bounds;
            webRect = new Rect(monitorBounds.Left, monitorBounds.Top, webRect.Width, webRect.Height);
            byte[] imgData = Common.Utils.CaptureArea(webRect);
            if (imgData != null)
            {
                // A capture is used only if it returned data. A new scene is added to the selected
                // tab and made current, the image becomes its background, and its thumbnail is
                // re-rendered.
                Model.Common.Engine.NowDocumentModel.SelectedTab.SelectedScene = Model.Common.Engine.NowDocumentModel.SelectedTab.SceneAdd(false);

                Model.Common.Engine.InkCanvas.SetBackground2(imgData);
                Model.Common.Engine.InkCanvas.CreateThumbRender(true, true);
            }

            // The toolbar is shown again before this window closes, and its saved position is
            // restored afterwards.
            this._toolWebWindow.Show();
            this._toolWebWindow.HideToolbar(false);
            Close();

            this._toolWebWindow.Left = lastPoint.X;
            this._toolWebWindow.Top = lastPoint.Y;
        }
    }
}
