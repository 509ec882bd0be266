/*
 * Provides a switch that moves the shared toolbar, held in Engine, to the side given by IsRight;
 * the thumb can be tapped or dragged up and down the screen edge. A tap on the thumb is passed to
 * btnSwtich. Its click handler has two cases. If the toolbar is already hidden, it only changes
 * the toolbar's side. Otherwise it hides the toolbar, waits 0.3 seconds on a one-shot timer, and
 * then shows the toolbar again on this switch's side. Engine property changes feed back into the
 * control: visibility follows the toolbar's side and hidden state, and IsEnabled follows
 * IsSwitchEnable, which stays false while the timed move runs.
 */
using static SmartBoard.Model.Common;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace SmartBoard.UI.Component
{
    /// <summary>
    /// ThumbSwitch.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ThumbSwitch : UserControl
    {
        /// <summary>
        /// No default value is given in the metadata, so IsRight starts as false. The change
        /// callback reruns Refresh to update the rotation.
        /// </summary>
        public static DependencyProperty IsRightProperty = DependencyProperty.Register("IsRight", typeof(bool), typeof(ThumbSwitch), new PropertyMetadata(OnIsRightChanged));

        public bool IsRight
        {
            get { return (bool)GetValue(IsRightProperty); }
            set { SetValue(IsRightProperty, value); }
        }

        private DispatcherTimer _timer = new DispatcherTimer();
        public ThumbSwitch()
        {
            InitializeComponent();

            _timer.Interval = TimeSpan.FromSeconds(0.3);
            _timer.Tick += _timer_Tick;

            // The change callback does not fire for the default false value, so without this call
            // a switch left at false would keep whatever angle the markup gives rt.
            Refresh();

            Engine.PropertyChanged += Engine_PropertyChanged;
        }

        /// <summary>
        /// Starts hidden, then shows when the toolbar is on the side opposite IsRight, and always
        /// while the toolbar is hidden. It is off while the toolbar moves (IsSwitchEnable false).
        /// </summary>
        private void Engine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsRightToolbar" || e.PropertyName == "IsHideToolbar")
            {
                this.Visibility = Visibility.Hidden;
                if (IsRight)
                {
                    if (Engine.IsRightToolbar == false)
                    {
                        this.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (Engine.IsRightToolbar)
                    {
                        this.Visibility = Visibility.Visible;
                    }
                }
                if (Engine.IsHideToolbar)
                {
                    this.Visibility = Visibility.Visible;
                }
            }
            if (e.PropertyName == "IsSwitchEnable")
            {
                this.IsEnabled = Engine.IsSwitchEnable;
            }
        }

        private static void OnIsRightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ThumbSwitch)d).Refresh();
        }

        private void Refresh()
        {
            if (IsRight)
            {
                rt.Angle = 0;
            }
            else
            {
                rt.Angle = 180;
            }
        }

        bool isDragging;
        /// <summary>
        /// Set to half the main window height minus 46 on each press. Dragging keeps tt.Y within
        /// plus or minus this value; for example, a height of 1080 gives a range of -494 to 494.
        /// </summary>
        private double _heightCenter = 0;

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            tt.Y = tt.Y + e.VerticalChange;
            if (tt.Y < -(_heightCenter))
            {
                tt.Y = -(_heightCenter);
            }
            if (tt.Y > _heightCenter)
            {
                tt.Y = _heightCenter;
            }
            // Any drag movement sets this, so the following button-up is not treated as a tap.
            isDragging = true;
        }

        private void Thumb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _heightCenter = (Application.Current.MainWindow.Height / 2) - 46;
            isDragging = false;
        }

        private void Thumb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isDragging == false)
            {
                btnSwtich.RaiseOnClick();
            }
            isDragging = false;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire only once per click.
            _timer.Stop();
            if (IsRight)
            {
                Engine.IsRightToolbar = true;
            }
            else
            {
                Engine.IsRightToolbar = false;
            }
            // The toolbar is unhidden after its side is set, so the visibility update reads the
            // new side. The switch is re-enabled last.
            Engine.IsHideToolbar = false;
            Engine.IsSwitchEnable = true;
        }

        private void btnSwtich_Click(object sender, RoutedEventArgs e)
        {
            if (Engine.IsHideToolbar == false)
            {
                // Disabling happens before hiding, so this switch cannot be used again until
                // _timer_Tick turns IsSwitchEnable back on.
                Engine.IsSwitchEnable = false;
                Engine.IsHideToolbar = true;
                _timer.Start();
            }
            else
            {
                if (IsRight)
                {
                    Engine.IsRightToolbar = true;
                }
                else
                {
                    Engine.IsRightToolbar = false;
                }
            }
        }
    }
}
