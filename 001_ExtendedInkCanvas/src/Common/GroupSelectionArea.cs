/*
 * Templated frame around the current selection that turns thumb drags into requests on the
 * enclosing ExtendedInkCanvas's NowDataModel. The move thumb raises SelectionMoving, the eight
 * named edge and corner thumbs raise SelectionResizing with a matching ResizeModes, and the rotate
 * thumb raises SelectionRotating with a centre, start vector and start angle captured when the
 * drag begins. Every drag end calls MeasureEnd on the same data model. DataContext must be a
 * SelectionInfoModel, and the template must supply every named part, since each lookup is cast and
 * used without a null check.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ExtendedInkCanvas.Args;
using ExtendedInkCanvas.Model;
using Path = System.Windows.Shapes.Path;

namespace ExtendedInkCanvas.Common
{
    public class GroupSelectionArea : Control
    {
        /// <summary>
        /// Cached on first access through InkCanvas; the lookup walks up the visual tree, so by
        /// then the control must sit inside an ExtendedInkCanvas.
        /// </summary>
        private ExtendedInkCanvas _inkCanvas;

        public Thumb thumbMove;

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

        #region Business logic for 'templating'

        static GroupSelectionArea()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(GroupSelectionArea),
                new FrameworkPropertyMetadata(typeof(GroupSelectionArea)));
        }

        public override void OnApplyTemplate()
        {
            _btnContextMenu = (Button) GetTemplateChild("btnContextMenu");
            _btnContextMenu.Click += btnContextMenu_Click;
            _btnContextMenu.StylusDown += _btnContextMenu_StylusDown;

            var thumbMove = (Thumb) GetTemplateChild("thumbMove");
            thumbMove.DragDelta += thumbMove_DragDelta;
            thumbMove.DragCompleted += thumb_DragCompleted;
            // Stylus down and up on each thumb capture and release the stylus, so pen input keeps
            // reaching the thumb while it is dragged off it.
            thumbMove.StylusDown += thumb_StylusDown;
            thumbMove.StylusUp += thumb_StylusUp;
            // A mouse press stores its position relative to this control as the first selected
            // model's CursorPosition, which CustomTextControl uses to place its caret when the
            // model raises "SetCursorPosition".
            thumbMove.PreviewMouseDown += thumbMove_PreviewMouseDown;

            var thumbTopLeft = (Thumb) GetTemplateChild("thumbTopLeft");
            var thumbTopCenter = (Thumb) GetTemplateChild("thumbTopCenter");
            var thumbTopRight = (Thumb) GetTemplateChild("thumbTopRight");
            var thumbMiddleLeft = (Thumb) GetTemplateChild("thumbMiddleLeft");
            var thumbMiddleRight = (Thumb) GetTemplateChild("thumbMiddleRight");
            var thumbBottomLeft = (Thumb) GetTemplateChild("thumbBottomLeft");
            var thumbBottomCenter = (Thumb) GetTemplateChild("thumbBottomCenter");
            var thumbBottomRight = (Thumb) GetTemplateChild("thumbBottomRight");


            var thumbRotate = (Thumb) GetTemplateChild("thumbRotate");
            thumbRotate.DragStarted += thumbRotate_DragStarted;
            thumbRotate.DragDelta += thumbRotate_DragDelta;
            thumbRotate.DragCompleted += thumb_DragCompleted;

            thumbTopLeft.DragDelta += thumbResize_DragDelta;
            thumbTopCenter.DragDelta += thumbResize_DragDelta;
            thumbTopRight.DragDelta += thumbResize_DragDelta;
            thumbMiddleLeft.DragDelta += thumbResize_DragDelta;
            thumbMiddleRight.DragDelta += thumbResize_DragDelta;
            thumbBottomLeft.DragDelta += thumbResize_DragDelta;
            thumbBottomCenter.DragDelta += thumbResize_DragDelta;
            thumbBottomRight.DragDelta += thumbResize_DragDelta;

            thumbTopLeft.DragCompleted += thumb_DragCompleted;
            thumbTopCenter.DragCompleted += thumb_DragCompleted;
            thumbTopRight.DragCompleted += thumb_DragCompleted;
            thumbMiddleLeft.DragCompleted += thumb_DragCompleted;
            thumbMiddleRight.DragCompleted += thumb_DragCompleted;
            thumbBottomLeft.DragCompleted += thumb_DragCompleted;
            thumbBottomCenter.DragCompleted += thumb_DragCompleted;
            thumbBottomRight.DragCompleted += thumb_DragCompleted;

            thumbRotate.StylusDown += thumb_StylusDown;
            thumbTopLeft.StylusDown += thumb_StylusDown;
            thumbTopCenter.StylusDown += thumb_StylusDown;
            thumbTopRight.StylusDown += thumb_StylusDown;
            thumbMiddleLeft.StylusDown += thumb_StylusDown;
            thumbMiddleRight.StylusDown += thumb_StylusDown;
            thumbBottomLeft.StylusDown += thumb_StylusDown;
            thumbBottomCenter.StylusDown += thumb_StylusDown;
            thumbBottomRight.StylusDown += thumb_StylusDown;

            thumbRotate.StylusUp += thumb_StylusUp;
            thumbTopLeft.StylusUp += thumb_StylusUp;
            thumbTopCenter.StylusUp += thumb_StylusUp;
            thumbTopRight.StylusUp += thumb_StylusUp;
            thumbMiddleLeft.StylusUp += thumb_StylusUp;
            thumbMiddleRight.StylusUp += thumb_StylusUp;
            thumbBottomLeft.StylusUp += thumb_StylusUp;
            thumbBottomCenter.StylusUp += thumb_StylusUp;
            thumbBottomRight.StylusUp += thumb_StylusUp;

            base.OnApplyTemplate();
        }

        private void thumbMove_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var model = (SelectionInfoModel)DataContext;
            if (model != null)
            {
                // An empty SelectedModels makes the index throw ArgumentOutOfRangeException; this
                // check only skips a null first entry.
                if (model.SelectedModels[0] != null)
                {
                    model.SelectedModels[0].CursorPosition = e.GetPosition(this);
                }
            }
        }

        private void _btnContextMenu_StylusDown(object sender, StylusDownEventArgs e)
        {
            // Marking the press handled keeps it from bubbling past the button to the canvas.
            e.Handled = true;
        }

        private void thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Shared by the move, rotate and all eight resize thumbs, so each finished drag ends
            // the current measurement once.
            InkCanvas.NowDataModel.MeasureEnd();
        }

        private void btnContextMenu_Click(object sender, RoutedEventArgs e)
        {
            // Gives the menu this control's SelectionInfoModel as its DataContext, then opens it
            // from code on click.
            _btnContextMenu.ContextMenu.DataContext = DataContext;
            _btnContextMenu.ContextMenu.IsOpen = true;
        }

        private void thumb_StylusUp(object sender, StylusEventArgs e)
        {
            ((FrameworkElement) sender).ReleaseStylusCapture();
        }

        private void thumb_StylusDown(object sender, StylusDownEventArgs e)
        {
            ((FrameworkElement) sender).CaptureStylus();
            e.Handled = true;
        }

        private void thumbResize_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = (Thumb) sender;
            // Defaults to TopLeft, so a thumb whose name matches none of the eight branches
            // resizes as the top-left corner.
            var mode = SelectionResizingEventArgs.ResizeModes.TopLeft;
            if (thumb.Name == "thumbTopLeft")
            {
                mode = SelectionResizingEventArgs.ResizeModes.TopLeft;
            }
            else if (thumb.Name == "thumbTopRight")
            {
                mode = SelectionResizingEventArgs.ResizeModes.TopRight;
            }
            else if (thumb.Name == "thumbTopCenter")
            {
                mode = SelectionResizingEventArgs.ResizeModes.TopCenter;
            }
            else if (thumb.Name == "thumbMiddleLeft")
            {
                mode = SelectionResizingEventArgs.ResizeModes.MiddleLeft;
            }
            else if (thumb.Name == "thumbMiddleRight")
            {
                mode = SelectionResizingEventArgs.ResizeModes.MiddleRight;
            }
            else if (thumb.Name == "thumbBottomLeft")
            {
                mode = SelectionResizingEventArgs.ResizeModes.BottomLeft;
            }
            else if (thumb.Name == "thumbBottomCenter")
            {
                mode = SelectionResizingEventArgs.ResizeModes.BottomCenter;
            }
            else if (thumb.Name == "thumbBottomRight")
            {
                mode = SelectionResizingEventArgs.ResizeModes.BottomRight;
            }

            InkCanvas.NowDataModel.RaiseSelectionResizing(new SelectionResizingEventArgs(mode, e));

            // Marking the delta handled keeps it from bubbling to ancestor handlers.
            e.Handled = true;
        }

        private Point _centerPoint = new Point();
        private Vector _startVector = new Vector();

        private void thumbRotate_DragStarted(object sender, DragStartedEventArgs e)
        {
            // The centre is the midpoint of Width and Height translated into the parent Canvas.
            // For example, an untransformed 200 by 100 frame at Canvas (50, 30) gives (150, 80).
            _canvas = VisualTreeHelper.GetParent(this) as Canvas;
            _centerPoint = TranslatePoint(new Point(Width * 0.5, Height * 0.5), _canvas);
            // The pointer is read from Mouse, not from the drag arguments. The vector from centre
            // to pointer stays fixed for the whole drag.
            var startPoint = Mouse.GetPosition(_canvas);
            _startVector = Point.Subtract(startPoint, _centerPoint);

            var dataContext = (SelectionInfoModel) DataContext;
            // The angle at drag start is kept so every delta event carries the same base angle
            // alongside the current pointer.
            _startAngle = dataContext.Angle;
        }

        private double _startAngle;

        private void thumbRotate_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Each delta sends a fresh pointer position in _canvas coordinates with the values
            // captured in DragStarted. For example, a start vector of (100, 0) and a current
            // offset of (0, 100) from the centre describe a quarter turn from _startAngle.
            var currentPoint = Mouse.GetPosition(_canvas);

            InkCanvas.NowDataModel.RaiseSelectionRotating(
                new SelectionRotatingDeltaEventArgs(_startAngle, _centerPoint, currentPoint, _startVector, e));
            e.Handled = true;
        }

        /// <summary>
        /// Set at each rotation start to the visual parent when it is a Canvas, otherwise null.
        /// </summary>
        private Canvas _canvas;


        private void thumbMove_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // IsSingleSelect is passed through so the move request states whether one object or
            // several are being dragged.
            var dataContext = (SelectionInfoModel) DataContext;
            var isSingle = dataContext.IsSingleSelect;
            InkCanvas.NowDataModel.RaiseSelectionMoving(new SelectionMovingEventArgs(isSingle, e));
            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// Found in OnApplyTemplate; its ContextMenu must be set by the template, because the click
        /// handler uses it without a check.
        /// </summary>
        private Button _btnContextMenu;
    }
}
