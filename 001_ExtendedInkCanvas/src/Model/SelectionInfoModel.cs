/*
 * Holds the current selection of canvas objects and its combined bounding box for binding, and
 * exposes lazily created commands that act on that selection. SetSelection replaces the
 * collection, marks the items selected and calls Update. Update raises change notices for the
 * derived single-selection flags and recomputes X, Y, Width and Height. Delete and ordering
 * commands hand the whole selection to the DataModel. Rotate, original size and original ratio act
 * only on a single selected item and surround the change with MeasureChanged calls before and
 * after, then MeasureEnd. Copy and cut go through the first selected item's ink canvas.
 */
using ExtendedInkCanvas.Common;
using ExtendedInkCanvas.Command;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace ExtendedInkCanvas.Model
{
    public class SelectionInfoModel : ModelBase
    {
        /// <summary>
        /// 커맨드
        /// </summary>
        private CommandBase _cmdDelete;

        private CommandBase _cmdBringBack;
        private CommandBase _cmdBringFront;
        private CommandBase _cmdBringBackEnd;
        private CommandBase _cmdBringFrontEnd;
        private CommandBase _cmdRotate;
        private CommandBase _cmdOriginRatio;
        private CommandBase _cmdOriginSize;
        private CommandBase _cmdCopy;
        private CommandBase _cmdCut;

        /// <summary>
        /// Each command getter builds its CommandBase on first read and caches it. A setter
        /// replaces the command and raises a change notice, and assigning null makes the next read
        /// build a fresh one.
        /// </summary>
        public CommandBase CmdDelete
        {
            get
            {
                if (this._cmdDelete == null)
                {
                    this._cmdDelete = new CommandBase(this.OnDelete);
                }

                return this._cmdDelete;
            }
            set
            {
                this._cmdDelete = value;
                this.OnPropertyChanged("CmdDelete");
            }
        }

        public CommandBase CmdBringBack
        {
            get
            {
                if (this._cmdBringBack == null)
                {
                    this._cmdBringBack = new CommandBase(this.OnBringBack);
                }

                return this._cmdBringBack;
            }
            set
            {
                this._cmdBringBack = value;
                this.OnPropertyChanged("CmdBringBack");
            }
        }

        public CommandBase CmdBringFront
        {
            get
            {
                if (this._cmdBringFront == null)
                {
                    this._cmdBringFront = new CommandBase(this.OnBringFront);
                }

                return this._cmdBringFront;
            }
            set
            {
                this._cmdBringFront = value;
                this.OnPropertyChanged("CmdBringFront");
            }
        }

        public CommandBase CmdBringBackEnd
        {
            get
            {
                if (this._cmdBringBackEnd == null)
                {
                    this._cmdBringBackEnd = new CommandBase(this.OnBringBackEnd);
                }

                return this._cmdBringBackEnd;
            }
            set
            {
                this._cmdBringBackEnd = value;
                this.OnPropertyChanged("CmdBringBackEnd");
            }
        }

        public CommandBase CmdBringFrontEnd
        {
            get
            {
                if (this._cmdBringFrontEnd == null)
                {
                    this._cmdBringFrontEnd = new CommandBase(this.OnBringFrontEnd);
                }

                return this._cmdBringFrontEnd;
            }
            set
            {
                this._cmdBringFrontEnd = value;
                this.OnPropertyChanged("CmdBringFrontEnd");
            }
        }

        /// <summary>
        /// 회전
        /// </summary>
        public CommandBase CmdRotate
        {
            get
            {
                if (this._cmdRotate == null)
                {
                    this._cmdRotate = new CommandBase(this.OnRotate);
                }

                return this._cmdRotate;
            }
            set
            {
                this._cmdRotate = value;
                this.OnPropertyChanged("CmdRotate");
            }
        }

        /// <summary>
        /// 원본비율
        /// </summary>
        public CommandBase CmdOriginRatio
        {
            get
            {
                if (this._cmdOriginRatio == null)
                {
                    this._cmdOriginRatio = new CommandBase(this.OnOriginRatio);
                }

                return this._cmdOriginRatio;
            }
            set
            {
                this._cmdOriginRatio = value;
                this.OnPropertyChanged("CmdOriginRatio");
            }
        }

        /// <summary>
        /// 원본크기
        /// </summary>
        public CommandBase CmdOriginSize
        {
            get
            {
                if (this._cmdOriginSize == null)
                {
                    this._cmdOriginSize = new CommandBase(this.OnOriginSize);
                }

                return this._cmdOriginSize;
            }
            set
            {
                this._cmdOriginSize = value;
                this.OnPropertyChanged("CmdOriginSize");
            }
        }

        public CommandBase CmdCopy
        {
            get
            {
                if (this._cmdCopy == null)
                {
                    this._cmdCopy = new CommandBase(this.OnCopy);
                }

                return this._cmdCopy;
            }
            set
            {
                this._cmdCopy = value;
                this.OnPropertyChanged("CmdCopy");
            }
        }

        public CommandBase CmdCut
        {
            get
            {
                if (this._cmdCut == null)
                {
                    this._cmdCut = new CommandBase(this.OnCut);
                }

                return this._cmdCut;
            }
            set
            {
                this._cmdCut = value;
                this.OnPropertyChanged("CmdCut");
            }
        }

        private double _x;
        private double _y;
        private double _width;
        private bool _isVisible;
        private double _height;

        /// <summary>
        /// SetSelection swaps in a new collection instance, and as an auto-property this raises no
        /// change notice of its own.
        /// </summary>
        public ObservableCollection<CustomObjectModel> SelectedModels { get; set; }

        public double X
        {
            get { return _x; }
            set
            {
                _x = value;
                OnPropertyChanged("X");
            }
        }

        public double Y
        {
            get { return _y; }
            set
            {
                _y = value;
                OnPropertyChanged("Y");
            }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                OnPropertyChanged("Width");
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                OnPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Reports the angle of the only item when exactly one is selected, and 0 otherwise,
        /// including when nothing is selected. It has no setter, so Update raises its change notice
        /// by hand.
        /// </summary>
        public double Angle
        {
            get
            {
                if(SelectedModels.Count == 1)
                {
                    return SelectedModels[0].Angle;
                }
                return 0;
            }
        }

        public bool IsStroke
        {
            get {
                // True only when exactly one item is selected and it is a stroke; a selection of
                // several strokes gives false.
                if (SelectedModels.Count == 1 && SelectedModels[0].CustomObjectType == CustomObjectTypes.Stroke)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsImage
        {
            get
            {
                if (SelectedModels.Count == 1 && SelectedModels[0].CustomObjectType == CustomObjectTypes.Image)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsSingleSelect
        {
            get
            {
                if (SelectedModels.Count == 1)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Receives the delete, ordering and measure calls made by the commands.
        /// </summary>
        private DataModel _dataModel { get; set; }

        public SelectionInfoModel(DataModel dataModel)
        {
            // Starts empty so that Clear, Update and the flag getters can read Count before any
            // selection is set.
            SelectedModels = new ObservableCollection<CustomObjectModel>();
            _dataModel = dataModel;
        }

        internal void Clear()
        {
            // Only empties the collection; it does not reset IsSelected on the items or call
            // Update.
            SelectedModels.Clear();
        }

        internal void SetSelection(CustomObjectModel selectedModel)
        {
            Clear();

            // A null argument leaves the selection empty, and Update then hides the bounding box.
            if(selectedModel != null)
            {
                SelectedModels = new ObservableCollection<CustomObjectModel>();
                SelectedModels.Add(selectedModel);
                selectedModel.IsSelected = true;
                // Unlike the overload that takes a sequence, this one also calls UpdateSelected on
                // the item after flagging it.
                selectedModel.UpdateSelected();
            }
            Update();
        }

        internal void SetSelection(IEnumerable<CustomObjectModel> selectedModels)
        {
            Clear();

            // The sequence is copied into a new collection, so later changes to the caller's
            // sequence do not alter the selection.
            SelectedModels = new ObservableCollection<CustomObjectModel>(selectedModels);

            foreach (var item in SelectedModels)
            {
                item.IsSelected = true;
            }

            Update();
        }

        /// <summary>
        /// Raises the derived-flag notices, hides the box, and returns with it hidden when nothing
        /// is selected. Otherwise the box spans from the smallest X and Y to the largest right and
        /// bottom edges. For items at (10,20) sized 30x40 and at (50,5) sized 10x10, X is 10, Y is
        /// 5, Width is 60-10=50 and Height is 60-5=55.
        /// </summary>
        internal void Update()
        {
            OnPropertyChanged("IsSingleSelect");
            OnPropertyChanged("Angle");
            OnPropertyChanged("IsStroke");
            OnPropertyChanged("IsImage");
            // Setting IsVisible to false before the early return means an empty selection always
            // ends hidden.
            IsVisible = false;

            if (SelectedModels.Count == 0)
            {
                return;
            }

            X = SelectedModels.Min((p) =>
            {
                return p.X;
            });
            Y = SelectedModels.Min((p) =>
            {
                return p.Y;
            });

            // Width is measured from the X already assigned, so X must be computed before this
            // line; Height likewise depends on Y.
            Width = SelectedModels.Max((p) =>
            {
                return p.Width + p.X;
            }) - X;

            Height = SelectedModels.Max((p) =>
            {
                return p.Height + p.Y;
            }) - Y;

            IsVisible = true;
        }

        private void OnDelete()
        {
            // Passes false as the second argument, whereas the undo and redo steps in CommandItem
            // pass true.
            _dataModel.Remove(SelectedModels, false);
        }

        private void OnBringBack()
        {
            _dataModel.BringBack(SelectedModels);
        }

        private void OnBringBackEnd()
        {
            _dataModel.BringBackEnd(SelectedModels);
        }

        private void OnBringFront()
        {
            _dataModel.BringFront(SelectedModels);
        }

        private void OnBringFrontEnd()
        {
            _dataModel.BringFrontEnd(SelectedModels);
        }

        /// <summary>
        /// The command parameter must be a string holding an integer; int.Parse throws on anything
        /// else, and a parameter that is not a string fails the cast. Each single-item measure
        /// command uses the same order: MeasureChanged with the item before the edit,
        /// MeasureChanged again after it, then MeasureEnd.
        /// </summary>
        private void OnRotate(object angleString)
        {
            if (IsSingleSelect)
            {
                _dataModel.MeasureChanged(SelectedModels[0]);

                // A parameter of "90" gives an angle of 90, while "90.5" throws a FormatException.
                int angle = int.Parse((string)angleString);

                SelectedModels[0].Angle = angle;

                Update();

                _dataModel.MeasureChanged(SelectedModels[0]);
                _dataModel.MeasureEnd();
            }
        }

        /// <summary>
        /// Restores OriginWidth and OriginHeight; when no item or more than one item is selected,
        /// nothing happens.
        /// </summary>
        private void OnOriginSize()
        {
            if (IsSingleSelect)
            {
                _dataModel.MeasureChanged(SelectedModels[0]);

                SelectedModels[0].Width = SelectedModels[0].OriginWidth;
                SelectedModels[0].Height = SelectedModels[0].OriginHeight;

                Update();

                _dataModel.MeasureChanged(SelectedModels[0]);
                _dataModel.MeasureEnd();
            }
        }

        private void OnOriginRatio()
        {
            if (IsSingleSelect)
            {
                _dataModel.MeasureChanged(SelectedModels[0]);

                // Keeps the current width and derives the height from the original aspect. For an
                // original of 100x200 and a current width of 300, the ratio is 2 and Height
                // becomes 600.
                var ratio = SelectedModels[0].OriginHeight / SelectedModels[0].OriginWidth;
                SelectedModels[0].Height = SelectedModels[0].Width * ratio;

                Update();

                _dataModel.MeasureChanged(SelectedModels[0]);
                _dataModel.MeasureEnd();
            }
        }

        /// <summary>
        /// Copy and cut act through the InkCanvas of the first selected item; an empty selection
        /// does nothing.
        /// </summary>
        private void OnCopy()
        {
            if (SelectedModels.Count > 0)
            {
                SelectedModels[0].InkCanvas.Copy();
            }
        }

        private void OnCut()
        {
            if (SelectedModels.Count > 0)
            {
                SelectedModels[0].InkCanvas.Cut();
            }
        }

    }
}
