/*
 * Floating palette window that hides by becoming transparent and click-through rather than
 * closing, and reappears at a point, beside a toolbar button or beside a panel. The constructor
 * hooks the shared engine so that exit or a PTMate mode change hides the palette.
 * OnSourceInitialized registers the window handle with ExternalControl, and Loaded adds the Win32
 * tool-window style so the palette stays out of Alt+Tab. The template must provide gridMoveArea,
 * gridArea, gridRoot and btnClose. The show, hide and drag paths all record the position in
 * _preLocation, which IsMoved compares with the current one. Unless IsModal is set, OnClosing
 * cancels every close, so the instance survives being hidden.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using SmartBoard.External;
using static SmartBoard.Model.Common;

namespace SmartBoard.UI.Component
{
    public class ToolWindow : Window
    {
        private Grid _gridRoot;
        public bool ModalResult { get; set; }
        private bool _isModal;
        /// <summary>
        /// Removing the handler before adding it keeps a single Loaded subscription when IsModal is
        /// set to true more than once. A modal palette also becomes topmost and shows itself on
        /// Loaded, anchored to ModalTarget and ModalTargetControl when both are set.
        /// </summary>
        public bool IsModal { get { return _isModal; } set { _isModal = value; if (value) { Loaded -= ToolWindow_Loaded_Modal; Loaded += ToolWindow_Loaded_Modal; Topmost = true; } else Loaded -= ToolWindow_Loaded_Modal; } }

        public FrameworkElement ModalTarget { get; set; }
        public FrameworkElement ModalTargetControl { get; set; }

        /// <summary>
        /// True when Left or Top differ from the position last stored by a show, a hide or the
        /// start of a drag. For example, stored (100, 200) and now (100, 260) after a drag gives
        /// true.
        /// </summary>
        public bool IsMoved
        {
            get
            {
                if (_preLocation != new System.Windows.Point(Left, Top))
                {
                    return true;
                }
                return false;
            }
        }

        [Flags]
        public enum ExtendedWindowStyles
        {
            WS_EX_TOOLWINDOW = 0x00000080,
        }
        public enum GetWindowLongFields
        {
            GWL_EXSTYLE = (-20),
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        private static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        private static extern int IntSetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("kernel32.dll", EntryPoint = "SetLastError")]
        public static extern void SetLastError(int dwErrorCode);

        /// <summary>
        /// Writes a window long on either bitness. A 32-bit process calls SetWindowLong with the
        /// value truncated to 32 bits, and a 64-bit process calls SetWindowLongPtr. Returns the
        /// previous value, and throws Win32Exception only when that value is zero and the last
        /// error is non-zero.
        /// </summary>
        public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            int error = 0;
            IntPtr result = IntPtr.Zero;
            // Clearing the last error first lets a genuine previous value of zero, which returns
            // zero without failing, be told apart from a failed call.
            SetLastError(0);
            if (IntPtr.Size == 4)
            {
                // 32-bit code
                int tempResult = IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
                error = Marshal.GetLastWin32Error();
                result = new IntPtr(tempResult);
            }
            else
            {
                // 64-bit code
                result = IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);
                error = Marshal.GetLastWin32Error();
            }
            if ((result == IntPtr.Zero) && (error != 0))
            {
                throw new System.ComponentModel.Win32Exception(error);
            }
            return result;
        }

        private static int IntPtrToInt32(IntPtr intPtr)
        {
            // Keeps the low 32 bits without overflow checking, so a value above int.MaxValue wraps
            // to a negative int instead of throwing.
            return unchecked((int)intPtr.ToInt64());
        }

        static ToolWindow()
        {
            // Points the default style key at ToolWindow, so the theme's ToolWindow style and
            // template, with the named parts that OnApplyTemplate looks up, apply to this class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolWindow), new FrameworkPropertyMetadata(typeof(ToolWindow)));
        }

        /// <summary>
        /// -1 means ShowToolbar() has not yet recorded the starting Left.
        /// </summary>
        double _initLeft = -1;
        DispatcherTimer _modalHideTimer = new DispatcherTimer();
        System.Windows.Point _preLocation = default(System.Windows.Point);

        public ToolWindow()
        {
            Loaded += ToolWindow_Loaded;
            _modalHideTimer.Tick += _modalHideTimer_Tick;
            _modalHideTimer.Interval = TimeSpan.FromSeconds(0.2);
            SmartBoard.Model.Common.Engine.PropertyChanged += Engine_PropertyChanged;
            // A closed window lets go of the engine, which outlives every palette.
            Closed += (sender, e) => SmartBoard.Model.Common.Engine.PropertyChanged -= Engine_PropertyChanged;
        }

        /// <summary>
        /// IsExit hides only when it turns true, while any change of IsPTMateMode hides. Both pass
        /// true, so Close is attempted; a non-modal palette cancels that close in OnClosing and
        /// stays alive, only transparent.
        /// </summary>
        private void Engine_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsExit")
            {
                if (SmartBoard.Model.Common.Engine.IsExit)
                {
                    HideToolbar(true);
                }
            }
            else if (e.PropertyName == "IsPTMateMode")
            {
                HideToolbar(true);
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // The window handle exists from this point on, so it is registered with
            // ExternalControl here rather than in the constructor.
            var wndHelper = new WindowInteropHelper(this);
            ExternalControl.Instance.AddNoFocusWindow(wndHelper.Handle);
            base.OnSourceInitialized(e);
        }

        void ToolWindow_Loaded_Modal(object sender, RoutedEventArgs e)
        {
            if (ModalTarget != null && ModalTargetControl != null)
            {
                ShowToolbar(ModalTarget, ModalTargetControl);
            }
            else
            {
                ShowToolbar();
            }
        }

        void ToolWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var wndHelper = new WindowInteropHelper(this);
            // Read-modify-write of the extended style: the existing bits are kept, and
            // WS_EX_TOOLWINDOW is ORed in before the value is written back.
            int exStyle = (int)GetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE);

            /* To make window a tool window (not appearing in ALT + TAB list)*/
            exStyle |= (int)ExtendedWindowStyles.WS_EX_TOOLWINDOW;
            SetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE, (IntPtr)exStyle);
        }

        public override void OnApplyTemplate()
        {
            // GetTemplateChild returns null for a missing part, so each lookup needs the template
            // to define that named element, or the event subscription that follows throws.
            Grid gridMoveArea = (Grid)GetTemplateChild("gridMoveArea");
            gridMoveArea.MouseLeftButtonDown += gridMoveArea_MouseLeftButtonDown;
            gridMoveArea.StylusDown += gridMoveArea_StylusDown;

            Grid gridArea = (Grid)GetTemplateChild("gridArea");
            gridArea.MouseLeftButtonDown += gridArea_MouseLeftButtonDown;
            gridArea.StylusDown += gridArea_StylusDown;

            _gridRoot = (Grid)GetTemplateChild("gridRoot");

            CustomTouchButton btnClose = (CustomTouchButton)GetTemplateChild("btnClose");
            btnClose.Click += btnClose_Click;

            base.OnApplyTemplate();
            // Palettes start hidden once their template applies; a later ShowToolbar call makes
            // them visible.
            HideToolbar();
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            HideToolbar(true);
        }

        /// <summary>
        /// 모달을 없애고 비주얼루 바로 숨깁니다.
        /// </summary>
        public virtual void FastHideToolbar()
        {
            // DataContext must be a ToolWindowBase, or the unchecked cast throws. Unlike
            // HideToolbar, this clears the view model's IsVisible flag and collapses the window
            // before attempting the close.
            SmartBoard.ViewModel.ToolWindowBase viewModel = (SmartBoard.ViewModel.ToolWindowBase)this.DataContext;
            viewModel.IsVisible = false;
            IsHitTestVisible = false;
            Visibility = Visibility.Collapsed;
            Close();
        }

        public virtual void HideToolbar(bool isUserClick = false)
        {
            // Storing the position here lets IsMoved detect later moves. Opacity 0 with hit
            // testing off keeps the window shown but invisible and click-through, so showing it
            // again only reverses these settings.
            _preLocation = new System.Windows.Point(Left, Top);
            IsHitTestVisible = false;
            Opacity = 0;

            if (isUserClick)
            {
                // For a non-modal palette OnClosing cancels this, leaving it hidden; only a modal
                // one really closes.
                Close();
            }
        }

        void _modalHideTimer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first means each start leads to one close attempt.
            _modalHideTimer.Stop();
            Close();
        }

        public void ShowToolbar(System.Windows.Point point)
        {
            ModalResult = false;
            // The point is relative to the monitor in Config.MonitorInfo: (50, 30) on a monitor
            // whose bounds start at (1920, 0) puts the window at Left 1970, Top 30.
            Top = Config.MonitorInfo.Bounds.Top + point.Y;
            Left = Config.MonitorInfo.Bounds.Left + point.X;
            ShowControlToolbar();
        }

        public void ShowToolbar()
        {
            ModalResult = false;
            if (_gridRoot != null)
            {
                // A margin of 40 on each side, paired with the shift of Left by 40 below, moves
                // the frame left while the content inside keeps its old screen position.
                _gridRoot.Margin = new Thickness(40, 0, 40, 0);
            }

            // The first call records the starting Left so that repeated calls do not drift. If
            // Left is 500 at first, _initLeft becomes 500 and every call sets Left to 460.
            if (_initLeft == -1)
            {
                _initLeft = Left;
            }

            Left = _initLeft - 40;
            ShowControlToolbar();
        }

        /// <summary>
        /// Common last step of each ShowToolbar overload: it makes the window visible, opaque and
        /// clickable, records the position for IsMoved and activates the window. Subclasses
        /// override it to add work after showing.
        /// </summary>
        public virtual void ShowControlToolbar()
        {
            this.Visibility = Visibility.Visible;
            ModalResult = false;
            _preLocation = new System.Windows.Point(Left, Top);
            Opacity = 1;
            IsHitTestVisible = true;

            // Turning Topmost off and on again reapplies the topmost placement, lifting this
            // palette above other topmost windows shown since.
            if (Topmost == true)
            {
                Topmost = false;
                Topmost = true;
            }
            Activate();
        }

        /// <summary>
        /// 버튼이 위치한 곳으로 툴바 위치 변경
        /// 버튼에서 옆으로 펼쳐지는 툴바가 있을 수 있으므로 버튼의 위치 뿐 아니라 panel의 위치도 가져옴
        /// 모니터 끝쪽에 위치하는 경우 창이 보이지 않으므로 다른 방향으로 펼쳐지는 등 객체의 위치 수정
        /// </summary>
        /// <param name="button"></param>
        /// <param name="panel"></param>
        public void ShowToolbar(FrameworkElement button = null, FrameworkElement panel = null)
        {
            ModalResult = false;
            // PointToScreen gives device pixels, so each point is converted to device-independent
            // units with the window's TransformFromDevice. That needs a PresentationSource, which
            // exists only once the window has been shown. With no button, the position is left
            // unchanged.
            if (button != null)
            {
                System.Windows.Point absolutePoint = button.PointToScreen(new System.Windows.Point(0, 0));
                System.Windows.Point buttonPoint = new System.Windows.Point(button.ActualWidth, button.ActualHeight);
                PresentationSource ps = PresentationSource.FromVisual(this);
                var ab = ps.CompositionTarget.TransformFromDevice.Transform(absolutePoint);

                ps.CompositionTarget.TransformFromDevice.Transform(buttonPoint);


                // Top starts level with the button's top edge; the bottom check below may move it
                // up.
                Top = ab.Y;

                //List 타입의 툴바는 Top이 버튼의 중간 위치로 설정되므로 값 변경, 기존 위치를 밑으로 펼치기 위해 계산
                double endBtmHeight = Height + Top;

                var srcTransform = ps.CompositionTarget.TransformFromDevice;
                // Monitor size and origin from Config.MonitorInfo, converted to the same units as
                // Left and Top.
                var size = srcTransform.Transform(new System.Windows.Point(Config.MonitorInfo.Bounds.Width, Config.MonitorInfo.Bounds.Height));
                var origin = ps.CompositionTarget.TransformFromDevice.Transform(new System.Windows.Point(Config.MonitorInfo.Bounds.Left, Config.MonitorInfo.Bounds.Top));

                //window가 아래쪽으로 나오는게 불가능함, 창 크기만큼 위로 이동
                if (origin.Y + size.Y < endBtmHeight)
                {
                    // If the bottom would pass the monitor's bottom edge, the palette moves up by
                    // the overflow. Top 900 and Height 300 on a 1080-high monitor at 0 give 1200,
                    // so Top becomes 780.
                    double distance = endBtmHeight - (origin.Y + size.Y);
                    this.Top -= distance;
                }

                // The palette's rendered size from ActualWidth and ActualHeight sets how far left
                // it moves when it opens to the left.
                System.Windows.Point selfPoint = new System.Windows.Point(this.ActualWidth, this.ActualHeight);
                ps.CompositionTarget.TransformFromDevice.Transform(selfPoint);
                if (panel != null)
                {
                    System.Windows.Point absoluteParentPoint = panel.PointToScreen(new System.Windows.Point(0, 0));
                    System.Windows.Point panelSize = new System.Windows.Point(panel.ActualWidth, panel.ActualHeight);
                    var abPs = ps.CompositionTarget.TransformFromDevice.Transform(absoluteParentPoint);
                    ps.CompositionTarget.TransformFromDevice.Transform(panelSize);

                    double endWidth = abPs.X + panelSize.X;
                    // The palette opens toward the wider side of the monitor. If the panel's right
                    // edge passes the horizontal center, the palette's right edge meets the
                    // panel's left edge and IsRight becomes true; otherwise the palette starts at
                    // the panel's right edge. With origin 0, width 1920, a panel spanning 1700 to
                    // 1880 and a 300-wide palette, 1880 > 960 gives Left 1400.
                    if (endWidth > origin.X + (size.X) / 2)
                    {
                        Left = abPs.X - selfPoint.X;
                        // IsRight is set only when the DataContext is a ToolWindowBase; otherwise
                        // only the position changes.
                        if (this.DataContext != null && this.DataContext is SmartBoard.ViewModel.ToolWindowBase)
                        {
                            SmartBoard.ViewModel.ToolWindowBase viewModel = (SmartBoard.ViewModel.ToolWindowBase)this.DataContext;
                            viewModel.IsRight = true;
                        }
                    }
                    else
                    {
                        Left = endWidth;
                        if (this.DataContext != null && this.DataContext is SmartBoard.ViewModel.ToolWindowBase)
                        {
                            SmartBoard.ViewModel.ToolWindowBase viewModel = (SmartBoard.ViewModel.ToolWindowBase)this.DataContext;
                            viewModel.IsRight = false;
                        }
                    }
                }
                else
                {
                    // Same rule with the button's right edge, measured against the monitor's
                    // horizontal center.
                    double endWidth = ab.X + buttonPoint.X;
                    if (endWidth > origin.X + size.X / 2)
                    {
                        Left = ab.X - selfPoint.X;
                        if (this.DataContext != null && this.DataContext is SmartBoard.ViewModel.ToolWindowBase)
                        {
                            SmartBoard.ViewModel.ToolWindowBase viewModel = (SmartBoard.ViewModel.ToolWindowBase)this.DataContext;
                            viewModel.IsRight = true;
                        }
                    }
                    else
                    {
                        Left = endWidth;
                        if (this.DataContext != null && this.DataContext is SmartBoard.ViewModel.ToolWindowBase)
                        {
                            SmartBoard.ViewModel.ToolWindowBase viewModel = (SmartBoard.ViewModel.ToolWindowBase)this.DataContext;
                            viewModel.IsRight = false;
                        }
                    }
                }
            }

            ShowControlToolbar();
        }

        void gridArea_StylusDown(object sender, StylusDownEventArgs e)
        {
        }

        void gridArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        void gridMoveArea_StylusDown(object sender, StylusDownEventArgs e)
        {
            // Marking the stylus press as handled stops it routing any further from the move area.
            e.Handled = true;
        }

        void gridMoveArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Recording the position before DragMove, which returns when the button is released,
            // lets IsMoved report whether the drag actually moved the palette.
            _preLocation = new System.Windows.Point(Left, Top);
            DragMove();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Non-modal palettes cancel every close, including the Close calls in HideToolbar and
            // FastHideToolbar. They therefore outlive a hide, and the Closed handler that detaches
            // the engine runs only for modal ones.
            if (IsModal == false)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }
    }
}
