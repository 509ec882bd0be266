/*
 * Toolbar user control that turns its button clicks into public events and hides the toolbar on a
 * horizontal swipe. Each click handler raises its event only when a subscriber is attached, so a
 * click with no subscriber does nothing. The swipe uses a start point that is recorded on a
 * left-button press and read on later mouse moves while the button stays down. Presses that land
 * on a Thumb or Image record no start point, so they never trigger the hide. The swipe direction
 * that hides depends on Engine.IsRightToolbar, and the hide is done by setting
 * Engine.IsHideToolbar rather than by raising an event.
 */
using SmartBoard.Model;
using static SmartBoard.Model.Common;
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace SmartBoard.UI
{
    /// <summary>
    /// BasicToolBar.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BasicToolBar : UserControl
    {
        #region Events

        #region "ToolImageClicked" 이벤트
        /// <summary>
        /// ToolImageClicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolImageClicked;
        #endregion

        #region "ToolPenClicked" 이벤트
        /// <summary>
        /// ToolPenClicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolPenClicked;
        #endregion

        #region "ToolPen2Clicked" 이벤트
        /// <summary>
        /// ToolPen2Clicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolPen2Clicked;
        #endregion

        #region "ToolEraseClicked" 이벤트
        /// <summary>
        /// ToolEraseClicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolEraseClicked;
        #endregion

        #region "ToolWebClicked" 이벤트

        /// <summary>
        /// ToolWebClicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolWebClicked;
        #endregion

        #region "ToolBackgroundClicked" 이벤트

        /// <summary>
        /// ToolBackgroundClicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolBackgroundClicked;
        #endregion

        #region "ToolConfigClicked" 이벤트

        /// <summary>
        /// ToolConfigClicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolConfigClicked;
        #endregion

        #region "ToolRemoveClicked" 이벤트

        /// <summary>
        /// ToolRemoveClicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolRemoveClicked;
        #endregion

        #region "ToolCloseClicked" 이벤트

        /// <summary>
        /// ToolCloseClicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolCloseClicked;
        #endregion

        #region "ToolPrintClicked" 이벤트
        /// <summary>
        /// ToolPrintClicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolPrintClicked;
        #endregion

        #region "ToolEmailClicked" 이벤트
        /// <summary>
        /// ToolEmailClicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolEmailClicked;
        #endregion

        #region "ToolPTMateClicked" 이벤트
        /// <summary>
        /// ToolPTMateClicked 이벤트
        /// </summary>
        public event EventHandler<EventArgs> ToolPTMateClicked;
        #endregion
        #endregion

        /// <summary>
        /// Where the current swipe began, in this control's coordinates. It is reset to no point
        /// (NaN, which no distance passes) when a press or drag lands on a Thumb or Image, and after
        /// the toolbar is hidden; only a new press starts another swipe.
        /// </summary>
        Point _pointStart = new Point(double.NaN, double.NaN);

        /// <summary>
        /// 생성자
        /// </summary>
        public BasicToolBar()
        {
            InitializeComponent();
        }

        private void btnImage_Click(object sender, RoutedEventArgs e)
        {
            if (ToolImageClicked != null)
            {
                // The clicked button is passed on as sender along with the original routed
                // arguments, so subscribers can inspect the source; Pen, Pen2, Erase, Print and
                // Email do the same.
                ToolImageClicked(sender, e);
            }
        }

        private void btnPen_Click(object sender, RoutedEventArgs e)
        {
            if (ToolPenClicked != null)
            {
                ToolPenClicked(sender, e);
            }
        }

        private void btnPen2_Click(object sender, RoutedEventArgs e)
        {
            if (ToolPen2Clicked != null)
            {
                ToolPen2Clicked(sender, e);
            }
        }
        private void btnErase_Click(object sender, RoutedEventArgs e)
        {
            if (ToolEraseClicked != null)
            {
                ToolEraseClicked(sender, e);
            }

        }
        private void btnWeb_Click(object sender, RoutedEventArgs e)
        {
            if (ToolWebClicked != null)
            {
                // Unlike most handlers, this one passes the toolbar itself as sender and replaces
                // the routed arguments with an empty EventArgs; btnPTMate_Click does the same.
                ToolWebClicked(this, new EventArgs());
            }
        }

        private void btnBackground_Click(object sender, RoutedEventArgs e)
        {
            if (ToolBackgroundClicked != null)
            {
                // The button stays the sender here, but subscribers get a fresh EventArgs, as in
                // Config, Remove and Close.
                ToolBackgroundClicked(sender, new EventArgs());
            }
        }
        /// <summary>
        /// Records where a possible swipe starts; only this handler sets a real start point, which
        /// UserControl_MouseMove then measures against.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 툴바 움직임은 썸배네일에서만
            if (e.OriginalSource is Thumb || e.OriginalSource is Image)
            {
                _pointStart = new Point(double.NaN, double.NaN);
                return;
            }

            // The position is taken relative to this control, the same frame UserControl_MouseMove
            // reads, so their difference is the drag distance.
            _pointStart = e.GetPosition(this);
        }

        /// <summary>
        /// Checks the drag distance on every move while the left button is held. With no recorded
        /// start point the subtraction yields NaN, and NaN &gt;= 40 is false, so nothing hides.
        /// </summary>
        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // 툴바 움직임은 썸배네일에서만
                if (e.OriginalSource is Thumb || e.OriginalSource is Image)
                {
                    _pointStart = new Point(double.NaN, double.NaN);
                    return;
                }

                Point pointEnd = e.GetPosition(this);

                // The hide needs a drag of at least 40 units: rightward when Engine.IsRightToolbar
                // is true, leftward otherwise. For example, with a start X of 100, a pointer at
                // 145 (right toolbar) or at 55 (left toolbar) gives 45 and hides. A 30-unit drag,
                // or a drag the other way, leaves the toolbar shown.
                if (Engine.IsRightToolbar ? (pointEnd.X - _pointStart.X >= 40) : (_pointStart.X - pointEnd.X >= 40))
                {
                    // The hide goes through the shared Engine state, so no event of this control
                    // fires for it.
                    Engine.IsHideToolbar = true;

                    // The start point resets to no point, not to the current pointer position.
                    _pointStart = new Point(double.NaN, double.NaN);
                }
            }
        }

        private void btnPTMate_Click(object sender, RoutedEventArgs e)
        {
            if (ToolPTMateClicked != null)
            {
                ToolPTMateClicked(this, new EventArgs());
            }
        }

        private void btnConfig_Click(object sender, RoutedEventArgs e)
        {
            if (ToolConfigClicked != null)
            {
                ToolConfigClicked(sender, new EventArgs());
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (ToolRemoveClicked != null)
            {
                ToolRemoveClicked(sender, new EventArgs());
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (ToolCloseClicked != null)
            {
                ToolCloseClicked(sender, new EventArgs());
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (ToolPrintClicked != null)
            {
                ToolPrintClicked(sender, e);
            }
        }

        private void btnEmail_Click(object sender, RoutedEventArgs e)
        {
            if( ToolEmailClicked != null)
            {
                ToolEmailClicked(sender, e);
            }
        }


    }
}
