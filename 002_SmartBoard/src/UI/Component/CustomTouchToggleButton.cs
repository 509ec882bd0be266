/*
 * Works like CustomTouchButton, but it always fires on touch-down and has no touch-up or stylus-up
 * modes. When no CommandTouch is set, each firing flips IsChecked instead of running a command.
 * When a command is set, IsChecked is left for the command or a binding to change. The isStylus
 * flag keeps the mouse press promoted from the same touch from firing again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SmartBoard.UI.Component
{
    public class CustomTouchToggleButton : ContentControl
    {
        public static DependencyProperty CommandTouchProperty = DependencyProperty.Register(
       "CommandTouch", typeof(ICommand), typeof(CustomTouchToggleButton));

        public static DependencyProperty CommandParameterProperty = DependencyProperty.Register(
       "CommandParameter", typeof(object), typeof(CustomTouchToggleButton));

        /// <summary>
        /// Registered without metadata, so IsChecked starts as null.
        /// </summary>
        public static DependencyProperty IsCheckedProperty = DependencyProperty.Register(
       "IsChecked", typeof(bool?), typeof(CustomTouchToggleButton));

        public ICommand CommandTouch
        {
            get { return (ICommand)this.GetValue(CustomTouchToggleButton.CommandTouchProperty); }
            set { this.SetValue(CustomTouchToggleButton.CommandTouchProperty, value); }
        }

        public object CommandParameter
        {

            get { return this.GetValue(CustomTouchToggleButton.CommandParameterProperty); }
            set { this.SetValue(CustomTouchToggleButton.CommandParameterProperty, value); }
        }
        public bool? IsChecked
        {

            get { return (bool?)this.GetValue(CustomTouchToggleButton.IsCheckedProperty); }
            set { this.SetValue(CustomTouchToggleButton.IsCheckedProperty, value); }
        }

        private bool isStylus;

        public static readonly RoutedEvent ClickEvent =
        EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CustomTouchToggleButton));

        public event RoutedEventHandler Click
        {
            add { this.AddHandler(ClickEvent, value); }
            remove { this.RemoveHandler(ClickEvent, value); }
        }

        static CustomTouchToggleButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTouchToggleButton), new FrameworkPropertyMetadata(typeof(CustomTouchToggleButton)));
        }

        protected override void OnTouchDown(TouchEventArgs e)
        {
            e.Handled = true;
            this.isStylus = true;
            var newEventArgs = new RoutedEventArgs(CustomTouchToggleButton.ClickEvent);
            this.RaiseEvent(newEventArgs);
            if (this.CommandTouch != null) {
                this.CommandTouch.Execute(this.CommandParameter);
            } else {
                // The lifted negation on bool? keeps null as null, so a button still at its
                // initial null never flips; true and false swap.
                this.IsChecked = !this.IsChecked;
            }
            base.OnTouchDown(e);
        }

        /// <summary>
        /// Unlike CustomTouchButton, this does not mark the mouse event handled, so it keeps
        /// bubbling whether or not it fired.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            //여기서도 body 클릭 처리
            if (e.StylusDevice == null && !this.isStylus)
            {
                var newEventArgs = new RoutedEventArgs(CustomTouchToggleButton.ClickEvent);
                this.RaiseEvent(newEventArgs);
                if (this.CommandTouch != null)
                {
                    this.CommandTouch.Execute(this.CommandParameter);
                }
                else
                {
                    this.IsChecked = !this.IsChecked;
                }
                base.OnMouseLeftButtonDown(e);
            }
            // Reset on every press, so a touch suppresses just the next mouse press.
            this.isStylus = false;
        }
    }
}
