/*
 * Topmost window that hosts the PTMate toolbar and an ink canvas, and owns four tool palettes:
 * pen, erase, app list and screenshot. The constructor hands the ink canvas to PTEngine and
 * subscribes to its events. Window_Loaded gives each palette its view model, makes this window its
 * owner and shows it, which leaves it hidden until a toolbar button opens it. Toolbar click
 * handlers open a palette beside the clicked button. Mouse or touch presses in the window, an
 * ActiveWindowCategory change or the engine's fast-hide event hide the palettes again.
 */
using SmartBoard.External;
using static SmartBoard.Model.Common;
using SmartBoard.UI.ToolWindows;
using SmartBoard.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace SmartBoard.UI.PTMate
{
    public partial class PTMateWindow : Window
    {
        public event EventHandler<EventArgs> ToolExitClicked;

        /// <summary>
        /// The palettes are created together with this window but get their view models and owner
        /// only in Window_Loaded.
        /// </summary>
        private ToolPenWindow _toolPenWindow = new ToolPenWindow();
        private ToolEraseWindow _toolEraseWindow = new ToolEraseWindow();
        private ToolAppListWindow _toolAppListWindow = new ToolAppListWindow();
        private ToolShotWindow _toolShotWindow = new ToolShotWindow();

        public PTMateWindow()
        {
            InitializeComponent();

            Topmost = true;

            PTEngine.InkCanvas = overlayInkCanvas;

            PTEngine.OnFastHide += PTEngine_OnFastHide;
            PTEngine.PropertyChanged += PTEngine_PropertyChanged;
            Common.Utils.PTMateWindow = this;
        }

        private void PTEngine_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ActiveWindowCategory")
                HideWindows(null);
        }

        private void PTEngine_OnFastHide(object sender, EventArgs e)
        {
            // Common.Utils.DoEvent is called before, between and after the four FastHideToolbar
            // calls, which run in the fixed order pen, erase, app list, shot.
            Common.Utils.DoEvent();
            _toolPenWindow.FastHideToolbar();
            Common.Utils.DoEvent();
            _toolEraseWindow.FastHideToolbar();
            Common.Utils.DoEvent();
            _toolAppListWindow.FastHideToolbar();
            Common.Utils.DoEvent();
            _toolShotWindow.FastHideToolbar();
            Common.Utils.DoEvent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Showing a palette creates its window and template; ToolWindow hides itself as the
            // template applies, so each palette stays transparent until it is opened.
            _toolPenWindow.DataContext = PTEngine.PTPenWindowViewModel;
            _toolPenWindow.Owner = this;
            _toolPenWindow.Show();

            _toolEraseWindow.DataContext = PTEngine.PTEraseWindowViewModel;
            _toolEraseWindow.Owner = this;
            _toolEraseWindow.Show();

            _toolAppListWindow.DataContext = new ToolAppListWindowViewModel();
            _toolAppListWindow.Owner = this;
            _toolAppListWindow.Show();

            _toolShotWindow.DataContext = new ToolImageWindowViewModel();
            _toolShotWindow.Owner = this;
            _toolShotWindow.Show();

            // The HwndSource is read only after loading, and it is then passed to ExternalControl
            // and used for the topmost call.
            var source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
            ExternalControl.InitPTMate(this, source);

            Common.Utils.TopMost(source.Handle);
        }

        private void PTMateToolbar_ToolExitClicked(object sender, EventArgs e)
        {
            if (ToolExitClicked != null)
            {
                ToolExitClicked(this, new EventArgs());
            }
        }

        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A null StylusDevice means a real mouse press rather than one promoted from stylus or
            // touch. Touch goes through Window_PreviewTouchDown instead, so one touch does not
            // hide the palettes twice.
            if (e.StylusDevice == null)
            {
                HideWindows(e.OriginalSource);
            }
        }

        /// <summary>
        /// Each palette stays open only when the pressed element carries its icon name: pressing
        /// imgPen hides erase, shot and app list but keeps pen. A null source, or one that is not a
        /// FrameworkElement, hides all four.
        /// </summary>
        private void HideWindows(object source)
        {
            var clickedControl = source as FrameworkElement;

            if (clickedControl != null && clickedControl.Name != "imgPen")
            {
                _toolPenWindow.HideToolbar();
            }

            if (clickedControl != null && clickedControl.Name != "imgErase")
            {
                _toolEraseWindow.HideToolbar();
            }
            if (clickedControl != null && clickedControl.Name != "imgShot")
            {
                _toolShotWindow.HideToolbar();
            }

            if (clickedControl != null && clickedControl.Name != "imgAppList")
            {
                _toolAppListWindow.HideToolbar();
            }

            if (clickedControl == null)
            {
                _toolPenWindow.HideToolbar();
                _toolEraseWindow.HideToolbar();
                _toolShotWindow.HideToolbar();
                _toolAppListWindow.HideToolbar();
            }
        }

        private void PTMateToolbar_ToolPenClicked(object sender, EventArgs e)
        {
            // The pen palette opens only when ink mode is already selected, while
            // UpdateToolWindow(1) runs on every click.
            if (PTEngine.SelectedEditingMode == ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink)
            {
                _toolPenWindow.ShowToolbar(sender as FrameworkElement);
            }
            // 펜도구집이 열리도록 추가하는 부분
            PTEngine.PTPenWindowViewModel.UpdateToolWindow(1);
        }

        private void PTMateToolbar_ToolEraseClicked(object sender, EventArgs e)
        {
            // Likewise, the erase palette opens only when erase mode is already selected.
            if (PTEngine.SelectedEditingMode == ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Erase)
            {
                _toolEraseWindow.ShowToolbar(sender as FrameworkElement);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            ExternalControl.Instance.Close();
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Subscribes each time the DataContext becomes a PTMateToolbarViewModel; an Active
            // change then brings this window to the foreground.
            if (this.DataContext != null && this.DataContext is PTMateToolbarViewModel)
            {
                ((PTMateToolbarViewModel)this.DataContext).PropertyChanged += PTMateWindow_PropertyChanged;
            }
        }

        private void PTMateWindow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Active")
            {
                this.Activate();
            }
        }

        private void PTMateToolbar_ToolAppListClicked(object sender, EventArgs e)
        {
            _toolAppListWindow.ShowToolbar(sender as FrameworkElement);
            // After the app list opens, a SEND_POINT action is sent through ExternalControl.
            ExternalControl.Instance.SendButtonControl((int)INFRA.MSAutomation.E_ACTION_TYPE.SEND_POINT);
        }

        private void PTMateToolbar_ToolShotClicked(object sender, EventArgs e)
        {
            _toolShotWindow.ShowToolbar(sender as FrameworkElement);
        }

        private void Window_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            HideWindows(e.OriginalSource);
        }
    }
}
