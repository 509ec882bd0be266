/*
 * Floating toolbar for PTMate mode. It re-raises its button clicks, and an "AppList" touch
 * reported by its view model, as public events for the host to handle. Its position is kept in the
 * TranslateTransform tt: entering PTMate mode places it near the screen edge chosen by
 * Engine.IsRightToolbar, or at the last dragged position if there is one. The hide and show
 * buttons both call Switch, which plays sbHide or sbShow and uses the view model's IsHide flag to
 * choose which.
 */
using SmartBoard.Model;
using static SmartBoard.Model.Common;
using SmartBoard.UI.Component;
using SmartBoard.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SmartBoard.UI.PTMate
{
    /// <summary>
    /// PTMateToolbar.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PTMateToolbar : UserControl
    {
        public event EventHandler<EventArgs> ToolExitClicked;
        public event EventHandler<EventArgs> ToolPenClicked;
        public event EventHandler<EventArgs> ToolEraseClicked;
        public event EventHandler<EventArgs> ToolShotClicked;
        public event EventHandler<EventArgs> ToolAppListClicked;

        /// <summary>
        /// A value of -1 means no drag has happened yet. Any negative value, including a position
        /// dragged above or left of the screen, makes Engine_PropertyChanged use its default
        /// placement instead.
        /// </summary>
        private double _lastPostionX = -1;
        private double _lastPostionY = -1;

        public PTMateToolbar()
        {
            this.InitializeComponent();

            Storyboard sbHide = (Storyboard)this.Resources["sbHide"];
            Storyboard sbShow = (Storyboard)this.Resources["sbShow"];
            sbHide.Completed += sbHide_Completed;
            sbShow.Completed += sbShow_Completed;

            Engine.PropertyChanged += Engine_PropertyChanged;

            var model = (PTMateToolbarViewModel)this.DataContext;
            model.OnTouchButton += model_OnTouchButton;
        }

        /// <summary>
        /// Only the "AppList" name is relayed; other touch names are ignored here.
        /// </summary>
        private void model_OnTouchButton(object sender, string e)
        {
            if (e == "AppList")
            {
                if (ToolAppListClicked != null)
                {
                    ToolAppListClicked(sender, new EventArgs());
                }
            }
        }

        private void Engine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsPTMateMode")
            {
                if (Engine.IsPTMateMode)
                {
                    // Monitor bounds are in device pixels, so they are converted to
                    // device-independent units with the main window's TransformFromDevice. For
                    // example, a 1920-pixel-wide monitor at 150% scaling gives bounds.X of 1280,
                    // and a 100-wide toolbar is placed at X = 1280 - 50 - 100 = 1130.
                    var source = PresentationSource.FromVisual(Application.Current.MainWindow);
                    var matrix = source.CompositionTarget.TransformFromDevice;
                    var screenBounds = Config.MonitorInfo.Bounds;
                    var bounds = matrix.Transform(new Point(screenBounds.Width, Config.MonitorInfo.Bounds.Height));
                    if (Engine.IsRightToolbar)
                    {
                        this.tt.X = _lastPostionX < 0 ? bounds.X - 50 - this.ActualWidth : _lastPostionX;
                    }
                    else
                    {
                        this.tt.X = _lastPostionX < 0 ? 50 : _lastPostionX;
                        this.tt.Y = _lastPostionY < 0 ? 50 : _lastPostionY;
                    } 
                }
            }
        }

        private void sbShow_Completed(object sender, EventArgs e)
        {
            Storyboard sbShow = (Storyboard)this.Resources["sbShow"];
            DoubleAnimation ttYShow = (DoubleAnimation)sbShow.Children[0];
            // Stopping the storyboard releases its hold on tt.Y, so the To value is written back
            // as the local value that later drags start from. This needs the first child to be a
            // DoubleAnimation with To set.
            sbShow.Stop();
            tt.Y = ttYShow.To.Value;
        }

        private void sbHide_Completed(object sender, EventArgs e)
        {
            Storyboard sbHide = (Storyboard)this.Resources["sbHide"];
            DoubleAnimation ttYHide = (DoubleAnimation)sbHide.Children[0];
        }

        private void btnErase_Click(object sender, RoutedEventArgs e)
        {
            if (ToolEraseClicked != null)
            {
                ToolEraseClicked(sender, new EventArgs());
            }
        }

        private void btnShot_Click(object sender, RoutedEventArgs e)
        {
            if (ToolShotClicked != null)
            {
                ToolShotClicked(sender, new EventArgs());
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            if (ToolExitClicked != null)
            {
                // Unlike the other tool events, the sender here is the toolbar itself, not the
                // clicked button.
                ToolExitClicked(this, new EventArgs());
            }
        }

        private void btnHide_Click(object sender, RoutedEventArgs e)
        {
            Switch();
        }

        private void thumbMove_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Both coordinates are saved so the next entry into PTMate mode puts the toolbar back
            // where it was dragged.
            _lastPostionX = this.tt.X = this.tt.X + e.HorizontalChange;

            _lastPostionY = this.tt.Y = this.tt.Y + e.VerticalChange;
        }

        private void btnShow_Click(object sender, RoutedEventArgs e)
        {
            Switch();
        }

        private void Switch()
        {
            var model = (PTMateToolbarViewModel)this.DataContext;
            Storyboard sbHide = (Storyboard)this.Resources["sbHide"];
            Storyboard sbShow = (Storyboard)this.Resources["sbShow"];

            Storyboard.SetTarget(sbHide, this);
            Storyboard.SetTarget(sbShow, this);

            var source = PresentationSource.FromVisual(Application.Current.MainWindow);
            Matrix matrix = source.CompositionTarget.TransformFromDevice;
            System.Drawing.Rectangle screenBounds = Config.MonitorInfo.Bounds;
            Point bounds = matrix.Transform(
                new Point(screenBounds.Width, Config.MonitorInfo.Bounds.Height));

            // HideY is the screen height in device-independent units minus 25; for example, 1080
            // pixels at 100% scaling gives 1055.
            model.HideY = bounds.Y - 25;

            // While visible, the current Y is saved as ShowY before hiding. While hidden, sbHide
            // is stopped before sbShow begins, so the hide animation no longer holds its value.
            if (model.IsHide == false)
            {
                model.ShowY = tt.Y;
                sbHide.Begin();
                model.IsHide = true;
            }
            else
            {
                sbHide.Stop();
                sbShow.Begin();
                model.IsHide = false;
            }
        }

        private void btnPen_Click(object sender, RoutedEventArgs e)
        {
            if (ToolPenClicked != null)
            {
                ToolPenClicked(sender, new EventArgs());
            }
        }
    }
}
