/*
 * Code-behind for the topmost main window. It sizes itself to the configured monitor and owns the
 * set of tool popups, which are created once and shown when the window loads. Toolbar events open
 * those popups anchored to the clicked icon. A mouse press or touch anywhere closes the popups
 * whose own icon was not the target. Engine property changes swap this window for the PT mate
 * window, and a 0.1-second startup timer reveals the tab area and then the toolbar before the
 * splash screen closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using SmartBoard.Common;
using static SmartBoard.Model.Common;
using SmartBoard.UI.PTMate;
using SmartBoard.UI.ToolWindows;

namespace SmartBoard.UI
{
    /// <summary>
    /// TopWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TopWindow : Window
    {
        /// <summary>
        /// These popups live as long as this window and are reused through ShowToolbar and
        /// HideToolbar. Only _webWindow is replaced, with a new instance on every web click.
        /// </summary>
        private ToolImageWindow _toolImageWindow = new ToolImageWindow();
        private ToolPenWindow _toolPenWindow = new ToolPenWindow();
        private ToolEraseWindow _toolEraseWindow = new ToolEraseWindow();
        private ToolTextWindow _toolTextWindow = new ToolTextWindow();
        private ToolConfigWindow _toolConfigWindow = new ToolConfigWindow();
        private ToolPrintWindow _toolPrintWindow = new ToolPrintWindow();
        private ToolEmailWindow _toolEmailWindow = new ToolEmailWindow();
        private ToolBackgroundWindow _toolBackgroundWindow = new ToolBackgroundWindow();
        private ToolRemoveWindow _toolRemoveWindow = new ToolRemoveWindow();
        private ToolRestoreWindow _toolRestoreWindow = new ToolRestoreWindow();
        private ToolCloseWindow _toolCloseWindow = new ToolCloseWindow();
        private IndicatorWindow _indicatorWindow = new IndicatorWindow();
        private HiddenCanvasWindow _hiddenCanvasWindow = new HiddenCanvasWindow();
        private PTMateWindow _ptMateWindow = new PTMateWindow();
        private WebWindow _webWindow = new WebWindow();

        /// <summary>
        /// Counts startup timer ticks, one per 0.1 seconds.
        /// </summary>
        private int _spendTime = 0;

        private System.Windows.Threading.DispatcherTimer _aniTimer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// RefreshPosition runs before the window is shown, so the engine's InitWidth and
        /// InitHeight are set from the monitor before Loaded fires.
        /// </summary>
        public TopWindow()
        {
            InitializeComponent();

            _aniTimer.Interval = TimeSpan.FromSeconds(0.1);
            _aniTimer.Tick += _aniTimer_Tick;

            RefreshPosition();

            Model.Common.Engine.PropertyChanged += Engine_PropertyChanged;

            Topmost = true;

            Common.Utils.TopWindow = this;

            _ptMateWindow.ToolExitClicked += _ptMateWindow_ToolExitClicked;
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

        }

        /// <summary>
        /// Switching Topmost off and on again pushes this window back to the top of the z-order
        /// once the web window has gone.
        /// </summary>
        private void _webWindow_Closed(object sender, EventArgs e)
        {
            Topmost = false;
            Topmost = true;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            RefreshPosition();
        }

        /// <summary>
        /// Copies the monitor's bounds into this window's size and position and also records the
        /// size as the engine's initial dimensions. It runs at startup, on display setting changes,
        /// and when IsExit turns false.
        /// </summary>
        private void RefreshPosition()
        {
            // Size and position come from one read of Config.MonitorInfo, which falls back to the
            // first screen when the chosen monitor is gone.
            System.Windows.Forms.Screen screen = Config.MonitorInfo;
            Height = screen.Bounds.Height;
            Width = screen.Bounds.Width;
            Model.Common.Engine.InitWidth = Width;
            Model.Common.Engine.InitHeight = Height;

            this.Left = screen.Bounds.Left;
            this.Top = screen.Bounds.Top;
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            // Keeps the window on top even after another window takes focus.
            Topmost = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each popup gets its Owner before Show, so it stays above this window and is
            // minimized and closed along with it.
            _indicatorWindow.Owner = this;
            _indicatorWindow.Show();

            _toolImageWindow.Owner = this;
            _toolImageWindow.Show();

            _toolPenWindow.Owner = this;
            _toolPenWindow.Show();

            _toolEraseWindow.Owner = this;
            _toolEraseWindow.Show();

            _toolRemoveWindow.Owner = this;
            _toolRemoveWindow.Show();
            _toolRemoveWindow.ToolRestoreClicked += _toolRemoveWindow_ToolRestoreClicked;

            _toolCloseWindow.Owner = this;
            _toolCloseWindow.Show();


            _toolTextWindow.Owner = this;
            _toolTextWindow.Show();

            _toolBackgroundWindow.Owner = this;
            _toolBackgroundWindow.Show();

            _toolConfigWindow.Owner = this;
            _toolConfigWindow.Show();

            _toolRestoreWindow.Owner = this;
            _toolRestoreWindow.Show();

            _toolPrintWindow.Owner = this;
            _toolPrintWindow.Show();

            _toolEmailWindow.Owner = this;
            _toolEmailWindow.Show();

            _hiddenCanvasWindow.Owner = this;
            _hiddenCanvasWindow.Show();

            _ptMateWindow.Owner = this;

            // Show후에 바로 Hide하면 복원하기 때문에 먼저 Opacity를 0으로 한 후에
            // Show한 후에 Hide하고 Opacity를 원래대로 변경한다

            _ptMateWindow.Opacity = 0;
            _ptMateWindow.Show();
            _ptMateWindow.Hide();
            _ptMateWindow.Opacity = 1;

            // The engine is only flagged as loaded after every owned popup has been shown.
            // UpdateConfig(true) follows that flag.
            Model.Common.Engine.IsLoaded = true;

            Model.Common.Engine.UpdateConfig(true);

            _aniTimer.Start();
        }

        /// <summary>
        /// The tab area appears at tick 7 (about 0.7 s). At tick 10, the first tick above 9 (about
        /// 1.0 s), the toolbar appears, the timer stops and the splash screen starts its closing
        /// animation. Ticks 8 and 9 change nothing.
        /// </summary>
        void _aniTimer_Tick(object sender, EventArgs e)
        {
            _spendTime++;

            if (_spendTime == 7)
            {
                Model.Common.Engine.TabAreaViewModel.IsHide = false;
            }
            else if (_spendTime > 9)
            {
                Model.Common.Engine.IsHideToolbar = false;
                _aniTimer.Stop();
                App.SplashWindow.CloseAnimation();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The close request is cancelled and turned into the engine's IsExit flag, so this
            // window is never closed from here.
            e.Cancel = true;
            Model.Common.Engine.IsExit = true;
        }
        private void BasicToolBar_ToolImageClicked(object sender, EventArgs e)
        {
            _toolImageWindow.ShowToolbar((FrameworkElement)sender, toolbar);
        }

        private void BasicToolBar_ToolPenClicked(object sender, EventArgs e)
        {
            // The check reads the engine state from before this click, so the pen popup opens only
            // when pen 1 was already the active ink tool. UpdateToolWindow(1) runs in either case.
            if (Model.Common.Engine.SelectedEditingMode == ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink &&
                Model.Common.Engine.SelectedPenNumber == 1)
            {
                _toolPenWindow.ShowToolbar((FrameworkElement)sender, toolbar);
            }

            Model.Common.Engine.PenWindowViewModel.UpdateToolWindow(1);
        }

        private void BasicToolBar_ToolPen2Clicked(object sender, EventArgs e)
        {
            // Same rule as pen 1, applied to pen 2.
            if (Model.Common.Engine.SelectedEditingMode == ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink &&
                Model.Common.Engine.SelectedPenNumber == 2)
            {
                _toolPenWindow.ShowToolbar((FrameworkElement)sender, toolbar);
            }

            Model.Common.Engine.PenWindowViewModel.UpdateToolWindow(2);
        }

        private void BasicToolBar_ToolEraseClicked(object sender, EventArgs e)
        {
            // The erase popup opens only when erase mode is already active. Otherwise this click
            // does nothing here.
            if (Model.Common.Engine.SelectedEditingMode == ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Erase)
            {
                _toolEraseWindow.ShowToolbar((FrameworkElement)sender, toolbar);
            }
        }

        private void DrawingCanvas_SelectionChanged(object sender, ExtendedInkCanvas.Args.SelectionChangedArgs e)
        {
            // Only a selection of exactly one text object shows the text popup, placed at the
            // object's lower-left corner. For example, an object at (100, 50) with height 30 puts
            // the popup at (100, 80). No selection, several objects or a non-text object hides the
            // popup.
            if (e.SelectedModels.Count == 1 &&
                e.SelectedModels[0].CustomObjectType == ExtendedInkCanvas.Model.CustomObjectTypes.Text)
            {
                Point pos = new Point(e.SelectedModels[0].X, e.SelectedModels[0].Y + e.SelectedModels[0].Height);
                Model.Common.Engine.TextWindowViewModel.SelectedModel = e.SelectedModels[0];
                _toolTextWindow.ShowToolbar(pos);
            }
            else
            {
                _toolTextWindow.HideToolbar(false);
            }
        }

        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A null StylusDevice means the press came from a real mouse. Stylus and touch input
            // is handled in Window_PreviewTouchDown instead, so the same press does not close the
            // popups twice.
            if (e.StylusDevice == null && e.OriginalSource is FrameworkElement)
            {
                HideWindows((FrameworkElement)e.OriginalSource);
            }
        }

        private void BasicToolBar_ToolWebClicked(object sender, EventArgs e)
        {
            // A fresh WebWindow is built on every click, and its Closed handler restores this
            // window's top position.
            _webWindow = new WebWindow();
            _webWindow.Closed += _webWindow_Closed;
            _webWindow.Owner = this;
            _webWindow.ParentLoaded(this);
            _webWindow.Show();
        }

        private void BasicToolBar_ToolBackgroundClicked(object sender, EventArgs e)
        {
            _toolBackgroundWindow.ShowToolbar((FrameworkElement)sender, toolbar);
        }

        private void BasicToolBar_ToolPTMateClicked(object sender, EventArgs e)
        {
            // Only the engine flag changes here. Engine_PropertyChanged performs the actual window
            // switch.
            Model.Common.Engine.IsPTMateMode = true;
        }

        void _ptMateWindow_ToolExitClicked(object sender, EventArgs e)
        {
            Model.Common.Engine.IsPTMateMode = false;
        }

        private void toolbar_ToolConfigClicked(object sender, EventArgs e)
        {
            _toolConfigWindow.ShowToolbar((FrameworkElement)sender, toolbar);
        }

        private void toolbar_ToolRemoveClicked(object sender, EventArgs e)
        {
            _toolRemoveWindow.ShowToolbar((FrameworkElement)sender, toolbar);
        }

        private void _toolRemoveWindow_ToolRestoreClicked(object sender, EventArgs e)
        {
            // Subscribed in Window_Loaded, so the restore popup opens from the remove popup rather
            // than from the toolbar.
            _toolRestoreWindow.ShowToolbar();
        }

        private void toolbar_ToolCloseClicked(object sender, EventArgs e)
        {
            _toolCloseWindow.ShowToolbar((FrameworkElement)sender, toolbar);
        }

        private void toolbar_ToolPrintClicked(object sender, EventArgs e)
        {
            _toolPrintWindow.ShowToolbar((FrameworkElement)sender, toolbar);
        }

        private void toolbar_ToolEmailClicked(object sender, EventArgs e)
        {
            _toolEmailWindow.ShowToolbar((FrameworkElement)sender, toolbar);
        }

        private void Engine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // In PT mate mode the PT mate window is shown before this one hides, and the reverse
            // order is used when leaving the mode.
            if (e.PropertyName == "IsPTMateMode")
            {
                if (Model.Common.Engine.IsPTMateMode)
                {
                    _ptMateWindow.Show();
                    Hide();
                }
                else
                {
                    Show();
                    _ptMateWindow.Hide();
                }
            }
            else if (e.PropertyName == "IsExit")
            {
                // Only a return of IsExit to false re-reads the monitor. Setting it to true does
                // nothing in this window.
                if (!Model.Common.Engine.IsExit)
                    RefreshPosition();
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Window_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement)
            {
                HideWindows((FrameworkElement)e.OriginalSource);
            }
        }


        /// <summary>
        /// Closes the pen, erase, image, background and remove popups unless the pressed element is
        /// that popup's own icon, matched by name, so the press that opens a popup does not
        /// immediately close it. Pen and erase popups also stay open once IsMoved is set. The other
        /// popups are not touched here.
        /// </summary>
        private void HideWindows(FrameworkElement element)
        {
            if (!_toolPenWindow.IsMoved && element != null &&
                element.Name != "imgPen" && element.Name != "imgPen2")
            {
                _toolPenWindow.HideToolbar(false);
            }

            if (!_toolEraseWindow.IsMoved && element != null &&
                element.Name != "imgErase")
            {
                _toolEraseWindow.HideToolbar(false);
            }

            if (element != null && element.Name != "imgImage")
            {
                _toolImageWindow.HideToolbar(false);
            }

            if (element != null && element.Name != "imgBackground")
            {
                _toolBackgroundWindow.HideToolbar(false);
            }

            if (element != null && element.Name != "imgRemove")
            {
                _toolRemoveWindow.HideToolbar(false);
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // The window handle exists at this point, so the OldTouchControl is attached only when
            // the config asks for it, before the base handler runs.
            if (Config.UseOldTouchMode)
            {
                new External.OldTouchControl(this);
            }
            base.OnSourceInitialized(e);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While a text object is selected, arrow keys are left alone so they can reach the
            // text. Otherwise Left and Right move to the previous or next scene of the selected
            // tab and are marked handled.
            if (Model.Common.Engine.TextWindowViewModel.SelectedModel != null &&
                Model.Common.Engine.TextWindowViewModel.SelectedModel.IsSelected)
            {
                return;
            }

            if (e.Key == Key.Left)
            {
                Model.Common.Engine.NowDocumentModel.SelectedTab.ScenePrev();
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                Model.Common.Engine.NowDocumentModel.SelectedTab.SceneNext();
                e.Handled = true;
            }
        }
    }
}
