/*
 * Holds the drawing state behind one ink canvas: the pen and eraser tool view models, the
 * DataModel being drawn, the editing mode, and the kind of foreground window reported through
 * NowActiveInfo. Assigning InkCanvas subscribes to palm touches on the shared
 * Common.Engine.TouchControl and pushes the current eraser and pen settings to the canvas. That
 * assignment must come before setting SelectedPen or calling UpdatePen or Clear, because those use
 * the canvas without a null check. NowActiveInfo feeds the computed ActiveWindowCategory and
 * CanSlideShow, and FastHide only relays a request to OnFastHide subscribers.
 */
using ExtendedInkCanvas;
using ExtendedInkCanvas.Model;
using static SmartBoard.External.TouchControl;
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using SmartBoard.ViewModel;

namespace SmartBoard.Model
{
    public class PTEngineModel : ModelBase
    {
        private ExtendedInkCanvas.ExtendedInkCanvas _inkCanvas;

        /// <summary>
        /// Created once at field initialization and never replaced. SelectedPen falls back to its
        /// default pen, and DefaultPen and DefaultHighlighter index into its lists.
        /// </summary>
        public SmartBoard.ViewModel.ToolPenWindowViewModel PTPenWindowViewModel
        {
            get
            {
                return this._ptPenWindowViewModel;
            }
        }

        public SmartBoard.ViewModel.ToolEraseWindowViewModel PTEraseWindowViewModel
        {
            get
            {
                return this._ptEraseWindowViewModel;
            }
        }

        public DataModel DataModel
        {
            get
            {
                return this._dataModel;
            }
            set
            {
                this._dataModel = value;
                this.OnPropertyChanged("DataModel");
            }
        }

        public ExtendedInkCanvas.ExtendedInkCanvas InkCanvas
        {
            get
            {
                return this._inkCanvas;
            }
            set
            {
                this._inkCanvas = value;
                // Removing before adding keeps at most one subscription of this handler when the
                // canvas is assigned more than once.
                Common.Engine.TouchControl.PalmTouch -= new EventHandler<PalmTouchEventArgs>(this.TouchControl_PalmTouch);
                Common.Engine.TouchControl.PalmTouch += new EventHandler<PalmTouchEventArgs>(this.TouchControl_PalmTouch);
                // UpdateEraser switches the mode to Erase for any eraser type except Clear, and
                // with Clear selected it wipes the new canvas. The last step puts the mode back to
                // Ink, so a newly assigned canvas always starts in drawing mode.
                this.UpdateEraser();
                this.UpdatePen(this.SelectedPen);
                this.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
            }
        }

        public ExtendedInkCanvas.ExtendedInkCanvas.EditingMode SelectedEditingMode
        {
            get
            {
                return this._selectedEditingMode;
            }
            set
            {
                this._selectedEditingMode = value;
                this.OnPropertyChanged("SelectedEditingMode");
            }
        }

        public PenModel SelectedPen
        {
            get
            {
                // Filled on first read, so the getter returns null only if GetDefaultPen does.
                if (this._selectedPen == null)
                    this._selectedPen = this.PTPenWindowViewModel.GetDefaultPen();
                return this._selectedPen;
            }
            set
            {
                this._selectedPen = value;
                this.OnPropertyChanged("SelectedPen");
                // Reads back through the getter, so assigning null stores null and the getter then
                // swaps in the default pen before it reaches the canvas.
                this.UpdatePen(this.SelectedPen);
            }
        }

        public PenModel DefaultPen
        {
            get
            {
                // Requires at least 19 pens, and fewer makes this getter throw; DefaultHighlighter
                // has the same requirement for Highlighters.
                return this.PTPenWindowViewModel.Pens[18];
            }
        }

        public PenModel DefaultHighlighter
        {
            get
            {
                return this.PTPenWindowViewModel.Highlighters[18];
            }
        }

        public INFRA.ACTIVEWINDOWTYPE NowActiveInfo
        {
            get
            {
                return this._nowActiveInfo;
            }
            set
            {
                // Only a real change of window type resets the mode to Ink. Assigning the same
                // value keeps the mode but still raises all three notifications.
                if (this._nowActiveInfo != value)
                    this.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
                this._nowActiveInfo = value;
                this.OnPropertyChanged("NowActiveInfo");
                // ActiveWindowCategory and CanSlideShow have no setters, so their changes are
                // announced here.
                this.OnPropertyChanged("ActiveWindowCategory");
                this.OnPropertyChanged("CanSlideShow");
            }
        }

        public Visibility CanSlideShow
        {
            get
            {
                // Visible only for WINTYPE_POWERPOINT; every other type, WINTYPE_SLIDESHOW
                // included, collapses.
                if (this.NowActiveInfo == INFRA.ACTIVEWINDOWTYPE.WINTYPE_POWERPOINT)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        public PTEngineModel.ActiveWindowCategories ActiveWindowCategory
        {
            get
            {
                // Every type except WINTYPE_NORMAL and WINTYPE_SLIDESHOW, including
                // WINTYPE_POWERPOINT, maps to Office.
                if (this.NowActiveInfo == INFRA.ACTIVEWINDOWTYPE.WINTYPE_NORMAL)
                    return PTEngineModel.ActiveWindowCategories.Normal;
                if (this.NowActiveInfo == INFRA.ACTIVEWINDOWTYPE.WINTYPE_SLIDESHOW)
                    return PTEngineModel.ActiveWindowCategories.SlideShow;
                // The setter announces every CanSlideShow change; here it is announced again
                // when a binding reads the category and it is Office.
                this.OnPropertyChanged("CanSlideShow");
                return PTEngineModel.ActiveWindowCategories.Office;
            }
        }

        public bool IsHideToolbar
        {
            get
            {
                return this._isHideToolbar;
            }
            set
            {
                this._isHideToolbar = value;
                this.OnPropertyChanged("IsHideToolbar");
            }
        }

        /// <summary>
        /// Field initializers run before any constructor body, so both tool view models exist
        /// before any property getter can read them.
        /// </summary>
        private ToolPenWindowViewModel _ptPenWindowViewModel = new ToolPenWindowViewModel(true);
        private ToolEraseWindowViewModel _ptEraseWindowViewModel = new ToolEraseWindowViewModel(true);
        private DataModel _dataModel = new DataModel();
        private ExtendedInkCanvas.ExtendedInkCanvas.EditingMode _selectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
        private PenModel _selectedPen;
        private INFRA.ACTIVEWINDOWTYPE _nowActiveInfo;
        private bool _isHideToolbar;

        /// <summary>
        /// Raised only by FastHide; this class does not act on it itself.
        /// </summary>
        public event EventHandler<EventArgs> OnFastHide;

        public PTEngineModel()
        {
            // Clear writes the same background onto the replacement DataModel, so a cleared board
            // starts like a new one.
            this._dataModel.Background = "#01FFFFFF";
        }

        private void TouchControl_PalmTouch(object sender, PalmTouchEventArgs e)
        {
            // Palm contacts are ignored unless PTMate mode is on and the PTMate window is active.
            // Only then are the contact flag and rectangle forwarded to the canvas for palm
            // erasing.
            if (!Common.Engine.IsPTMateMode || !SmartBoard.Common.Utils.PTMateWindow.IsActive)
                return;
            this.InkCanvas.SendPalmErase(e.Flag, e.X, e.Y, e.Width, e.Height);
        }

        /// <summary>
        /// Disposes the current DataModel and replaces it through the DataModel setter, so bindings
        /// receive the new instance. The canvas layout is refreshed once before the swap and twice
        /// after it, each time around DoEvent calls, and the mode ends as Ink.
        /// </summary>
        public void Clear()
        {
            SmartBoard.Common.Utils.DoEvent();
            this.InkCanvas.UpdateLayout();
            if (this.DataModel != null)
                this.DataModel.Dispose();
            this.DataModel = new DataModel();
            this.DataModel.Background = "#01FFFFFF";
            this.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Ink;
            this.InkCanvas.UpdateLayout();
            SmartBoard.Common.Utils.DoEvent();
            this.InkCanvas.UpdateLayout();
            SmartBoard.Common.Utils.DoEvent();
        }

        public void UpdatePen(PenModel penModel)
        {
            // Ellipse is the starting tip; only brush pens override it below.
            this.InkCanvas.DefaultDrawingAttributes.StylusTip = StylusTip.Ellipse;
            if (penModel.IsBrush)
            {
                this.InkCanvas.DefaultDrawingAttributes.StylusTip = StylusTip.Rectangle;
                // Matrix.Skew takes angles in degrees, so the rectangular tip is slanted 45
                // degrees along X for brush pens.
                Matrix tipTransform = Matrix.Identity;
                tipTransform.Skew(-45.0, 0.0);
                this.InkCanvas.DefaultDrawingAttributes.StylusTipTransform = tipTransform;
            }
            else
            {
                // Without this reset, a brush pen chosen earlier would leave its skew on the
                // shared drawing attributes.
                this.InkCanvas.DefaultDrawingAttributes.StylusTipTransform = Matrix.Identity;
            }
            this.InkCanvas.DefaultDrawingAttributes.IsHighlighter = penModel.IsHighlighter;
            this.InkCanvas.DefaultDrawingAttributes.Width = penModel.ThickWidth;
            this.InkCanvas.DefaultDrawingAttributes.Height = penModel.ThickHeight;
            this.InkCanvas.DefaultDrawingAttributes.Color = penModel.SelectedColor.Color;
            // Called only after every attribute above has been written.
            this.InkCanvas.UpdateRendererAttributes();
        }

        /// <summary>
        /// The Clear type wipes the canvas and leaves the editing mode unchanged. Stroke and Area
        /// map to their own modes, and any other type falls back to Circle. With no canvas assigned,
        /// only the editing mode changes.
        /// </summary>
        public void UpdateEraser()
        {
            // Circle is the fallback for any type not matched below.
            ExtendedInkCanvas.ExtendedInkCanvas.EraserMode eraserMode = ExtendedInkCanvas.ExtendedInkCanvas.EraserMode.Circle;
            if (this.PTEraseWindowViewModel.SelectedEraser.EraserType == EraserModel.EraserTypes.Clear)
            {
                if (this.InkCanvas != null)
                    this.InkCanvas.ClearObject();
            }
            else
            {
                if (this.PTEraseWindowViewModel.SelectedEraser.EraserType == EraserModel.EraserTypes.Stroke)
                    eraserMode = ExtendedInkCanvas.ExtendedInkCanvas.EraserMode.Stroke;
                else if (this.PTEraseWindowViewModel.SelectedEraser.EraserType == EraserModel.EraserTypes.Area)
                    eraserMode = ExtendedInkCanvas.ExtendedInkCanvas.EraserMode.Area;
                if (this.InkCanvas != null)
                    this.InkCanvas.SetEraser(eraserMode, this.PTEraseWindowViewModel.SelectedEraser.EraserSize);
                this.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.Erase;
            }
        }

        /// <summary>
        /// Raises OnFastHide with this model as sender; with no subscribers nothing happens.
        /// </summary>
        public void FastHide() {
            if (this.OnFastHide != null) {
                this.OnFastHide(this, new EventArgs());
            }
        }

        /// <summary>
        /// Produced only by ActiveWindowCategory from NowActiveInfo.
        /// </summary>
        public enum ActiveWindowCategories
        {
            Normal,
            Office,
            SlideShow,
        }
    }
}
