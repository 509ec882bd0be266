/*
 * Templated frame for a single selected object whose four edge thumbs all move it. Each drag delta
 * goes to the enclosing ExtendedInkCanvas's NowDataModel as a single-object move. Unlike
 * GroupSelectionArea it has no resize, rotate or drag-end handling. The template must provide
 * thumbMoveLeft, thumbMoveRight, thumbMoveTop and thumbMoveBottom.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ExtendedInkCanvas.Args;
using ExtendedInkCanvas.Model;

namespace ExtendedInkCanvas.Common
{
    public class SelectionArea : Control
    {
        private ExtendedInkCanvas _inkCanvas;

        static SelectionArea()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SelectionArea),
                new FrameworkPropertyMetadata(typeof(SelectionArea)));
        }

        /// <summary>
        /// Resolved lazily on the first drag, when the control is already in the visual tree below
        /// an ExtendedInkCanvas.
        /// </summary>
        private ExtendedInkCanvas InkCanvas
        {
            get
            {
                if (_inkCanvas == null)
                {
                    _inkCanvas = Utils.GetInkCanvas(this);
                }

                return _inkCanvas;
            }
        }

        public override void OnApplyTemplate()
        {
            var thumbMoveLeft = (Thumb) GetTemplateChild("thumbMoveLeft");
            var thumbMoveRight = (Thumb) GetTemplateChild("thumbMoveRight");
            var thumbMoveTop = (Thumb) GetTemplateChild("thumbMoveTop");
            var thumbMoveBottom = (Thumb) GetTemplateChild("thumbMoveBottom");
            thumbMoveLeft.DragDelta += Move_DragDelta;
            thumbMoveRight.DragDelta += Move_DragDelta;
            thumbMoveTop.DragDelta += Move_DragDelta;
            thumbMoveBottom.DragDelta += Move_DragDelta;
            base.OnApplyTemplate();
        }

        private void Move_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // isSingle is always true here, whatever the selection model says; marking the event
            // handled stops it bubbling.
            InkCanvas.NowDataModel.RaiseSelectionMoving(new SelectionMovingEventArgs(true, e));
            e.Handled = true;
        }
    }
}
