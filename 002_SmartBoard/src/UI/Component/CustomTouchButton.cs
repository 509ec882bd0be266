/*
 * Turns a content control into a button that raises the routed Click event and runs CommandTouch
 * with CommandParameter. By default a touch fires on touch-down. IsTouchUpMode moves firing to
 * touch-up, and IsStylusUpMode moves it to stylus-up and turns off both touch paths. A left
 * mouse-button-down also fires, but the isStylus flag set by the touch and stylus paths, together
 * with the StylusDevice check, keeps the mouse press promoted from the same contact from firing a
 * second time.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SmartBoard.UI.Component
{
    public class CustomTouchButton : ContentControl
    {
        public static DependencyProperty CommandTouchProperty = DependencyProperty.Register(
       "CommandTouch", typeof(ICommand), typeof(CustomTouchButton));

        public static DependencyProperty CommandParameterProperty = DependencyProperty.Register(
       "CommandParameter", typeof(object), typeof(CustomTouchButton));

        public ICommand CommandTouch
        {
            get { return (ICommand)this.GetValue(CustomTouchButton.CommandTouchProperty); }
            set { this.SetValue(CustomTouchButton.CommandTouchProperty, value); }
        }

        public object CommandParameter
        {

            get { return this.GetValue(CustomTouchButton.CommandParameterProperty); }
            set { this.SetValue(CustomTouchButton.CommandParameterProperty, value); }
        }

        /// <summary>
        /// Read on each event, so it can change after construction, as can IsStylusUpMode.
        /// </summary>
        public bool IsTouchUpMode { get; set; }

        public bool IsStylusUpMode { get; set; }

        /// <summary>
        /// Set by any touch or stylus firing and cleared by the next left mouse-button-down, which
        /// it suppresses.
        /// </summary>
        private bool isStylus;

        public static readonly RoutedEvent ClickEvent =
        EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CustomTouchButton));

        public event RoutedEventHandler Click
        {
            add { this.AddHandler(ClickEvent, value); }
            remove { this.RemoveHandler(ClickEvent, value); }
        }

        /// <summary>
        /// Raises Click only; CommandTouch is not run.
        /// </summary>
        public void RaiseOnClick()
        {
            var newEventArgs = new RoutedEventArgs(CustomTouchButton.ClickEvent);
            this.RaiseEvent(newEventArgs);
        }


        static CustomTouchButton()
        {
            // Lets a theme style keyed on this type apply as its default look.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTouchButton), new FrameworkPropertyMetadata(typeof(CustomTouchButton)));
        }

        public CustomTouchButton()
        {
            this.IsTouchUpMode = false;
        }

        protected override void OnTouchUp(TouchEventArgs e)
        {
            // Fires here only when IsTouchUpMode is on and IsStylusUpMode is off; in every other
            // case touch-up goes straight to the base.
            if (!IsTouchUpMode || IsStylusUpMode) {
                base.OnTouchUp(e);
                return;
            }
            e.Handled = true;
            this.isStylus = true;
            var newEventArgs = new RoutedEventArgs(CustomTouchButton.ClickEvent);
            this.RaiseEvent(newEventArgs);
            if (this.CommandTouch != null)
            {
                this.CommandTouch.Execute(this.CommandParameter);
            }
            base.OnTouchUp(e);
        }

        protected override void OnStylusUp(StylusEventArgs e)
        {
            // With IsStylusUpMode off, stylus-up does nothing beyond the base call.
            if (IsStylusUpMode)
            {
                e.Handled = true;
                this.isStylus = true;
                var newEventArgs = new RoutedEventArgs(CustomTouchButton.ClickEvent);
                this.RaiseEvent(newEventArgs);
                if (this.CommandTouch != null)
                {
                    this.CommandTouch.Execute(this.CommandParameter);
                }
            }
            base.OnStylusUp(e);
        }
        protected override void OnTouchDown(TouchEventArgs e)
        {
            // Fires here only when both flags are off, which is the default.
            if (IsTouchUpMode || IsStylusUpMode) {
                base.OnTouchDown(e);
                return;
            }
            e.Handled = true;
            this.isStylus = true;
            var newEventArgs = new RoutedEventArgs(CustomTouchButton.ClickEvent);
            this.RaiseEvent(newEventArgs);
            if (this.CommandTouch != null)
            {
                this.CommandTouch.Execute(this.CommandParameter);
            }
            base.OnTouchDown(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Marked handled even when the press is ignored, so it never bubbles to parents.
            e.Handled = true;
            //여기서도 body 클릭 처리
            if (e.StylusDevice == null && !isStylus)
            {
                var newEventArgs = new RoutedEventArgs(CustomTouchButton.ClickEvent);
                this.RaiseEvent(newEventArgs);
                if (this.CommandTouch != null)
                {
                    this.CommandTouch.Execute(this.CommandParameter);
                }
                base.OnMouseLeftButtonDown(e);
            }
            // Cleared after every press, so each touch or stylus firing leaves only the next mouse
            // press unanswered.
            isStylus = false;
        }

    }
}
