/*
 * Backs a pen-picker window with three preset lists (pens, highlighters, brushes), a short list of
 * custom pens, and a tab plus index selection that is resolved into a PenModel. All instances
 * share the same static collections, so the first instance's Init fills them for every later one.
 * Setting SelectedTabIndex or SelectedPenIndex runs UpdatePen, which sends the resolved pen to the
 * config model, the PT engine or the main engine, depending on the constructor used and on
 * _penNumber. UpdateToolWindow picks pen slot 1 or 2 and moves the selection to that slot's
 * current pen, so it should run before edits meant for slot 2.
 */
using SmartBoard.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace SmartBoard.ViewModel
{
    public class ToolPenWindowViewModel : ToolWindowBase
    {
        /// <summary>
        /// Static, so every palette, including the PT and config variants, sees and changes the
        /// same custom-pen list.
        /// </summary>
        private static ObservableCollection<PenModel> _customPens = new ObservableCollection<PenModel>();
        public ObservableCollection<PenModel> CustomPens
        {
            get { return _customPens; }
        }

        private static ObservableCollection<PenModel> _pens = new ObservableCollection<PenModel>();

        /// <summary>
        /// The setter replaces the shared static list for every instance, but only this instance
        /// raises the change notification.
        /// </summary>
        public ObservableCollection<PenModel> Pens
        {
            get
            {
                return _pens;
            }
            set { _pens = value; this.OnPropertyChanged("Pens") ; }
        }

        private static ObservableCollection<PenModel> _highlighters = new ObservableCollection<PenModel>();

        public ObservableCollection<PenModel> Highlighters
        {
            get { return _highlighters; }
            set { _highlighters = value; this.OnPropertyChanged("Highlighters"); }
        }
        private static ObservableCollection<PenModel> _brushes = new ObservableCollection<PenModel>();

        public ObservableCollection<PenModel> Brushes
        {
            get { return _brushes; }
            set { _brushes = value; this.OnPropertyChanged("Brushes"); }
        }

        /// <summary>
        /// Starts at slot 1; only UpdateToolWindow changes it, and only values 1 and 2 lead
        /// anywhere in UpdatePen and SetCustomPen.
        /// </summary>
        private int _penNumber = 1;
        private int _selectedPenIndex;

        public int SelectedPenIndex
        {
            get { return _selectedPenIndex; }
            set { _selectedPenIndex = value; this.OnPropertyChanged("SelectedPenIndex"); this.UpdatePen(); }
        }
        private int _selectedTabIndex;

        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set { _selectedTabIndex = value; this.OnPropertyChanged("SelectedTabIndex"); this.UpdatePen(); }
        }

        /// <summary>
        /// These samples are per instance, not shared, and differ from each other only in the flag
        /// combinations the presets use: both false for pens, the first true for highlighters, the
        /// second true for brushes.
        /// </summary>
        private PenModel _penModelSample = new PenModel(4, Colors.White, 2, 2, false, false, false);

        public PenModel PenModelSample
        {
            get { return _penModelSample; }
        }

        private PenModel _brushModelSample = new PenModel(4, Colors.White, 2, 2, false, true, false);

        public PenModel BrushModelSample
        {
            get { return _brushModelSample; }
        }
        private PenModel _highlighterModelSample = new PenModel(4, Colors.White, 2, 2, true, false, false);
        public PenModel HighlighterModelSample
        {
            get { return _highlighterModelSample; }
        }
        private bool _isPTMode;
        private ToolConfigWindowViewModel _toolConfigModel;

        /// <summary>
        /// True only for instances built with a non-null config model; while it holds, UpdatePen
        /// writes nowhere but that model.
        /// </summary>
        public bool IsConfigMode
        {
            get { return _toolConfigModel != null; }
        }

        public ToolPenWindowViewModel()
        {
            // Only the first instance (the board's palette) registers itself with the engine. Later
            // ones (PT-Mate's palette) and the PT and config variants do not.
            Model.Common.Engine.PenWindowViewModel = Model.Common.Engine.PenWindowViewModel ?? this;
            Init();
        }
        /// <summary>
        /// Registers nothing with the engine; passing true routes slot-1 reads and writes through
        /// PTEngine instead of Engine.
        /// </summary>
        public ToolPenWindowViewModel(bool ptMode)
        {
            _isPTMode = ptMode;
            Init();
        }
        public ToolPenWindowViewModel(ToolConfigWindowViewModel configModel)
        {
            _toolConfigModel = configModel;
            Init();
        }
        private void Init()
        {
            // Only _pens is checked, because all three lists are filled together in one call; an
            // instance created after the first skips straight out.
            if (_pens.Count != 0)
            {
                return;
            }
            // Fills 5 colours by 4 sizes, so each list holds 20 entries ordered colour-major:
            // index = colour * 4 + (j - 1). For example, the third colour at size 4 sits at 2 * 4
            // + 2 = 10.
            for (var i = 0; i < 5; i++)
            {
                var color = Colors.Black;
                if (i == 0)
                {
                    color = Colors.Black;
                }
                if (i == 1)
                {
                    color = Color.FromRgb(237, 28, 36);
                }
                if (i == 2)
                {
                    color = Color.FromRgb(0, 82, 255);
                }
                if (i == 3)
                {
                    color = Color.FromRgb(255, 252, 64);
                }
                if (i == 4)
                {
                    color = Colors.White;
                }
                for (var j = 1; j < 5; j++)
                {
                    // Widths and heights for j = 1..4 are 1, 2, 4 and 6, always square.
                    double size = 1;
                    if (j == 2) { size = 2; }
                    if (j == 3) { size = 4; }
                    if (j == 4) { size = 6; }
                    var penModel = new PenModel(j, color, size, size, false, false, false);
                    this.Pens.Add(penModel);
                }
            }

            //Highlighter
            for (var i = 0; i < 5; i++)
            {
                var color = Colors.Black;
                if (i == 0)
                {
                    color = Colors.Black;
                }
                if (i == 1)
                {
                    color = Color.FromRgb(237, 28, 36);
                }
                if (i == 2)
                {
                    color = Color.FromRgb(0, 82, 255);
                }
                if (i == 3)
                {
                    color = Color.FromRgb(255, 252, 64);
                }
                if (i == 4)
                {
                    color = Colors.White;
                }
                // The initial 2x2 is overwritten on every pass, since j covers 1 to 4. Highlighter
                // heights are double their widths: 4x8 up to 10x20.
                Size size = new Size(2, 2);
                for (var j = 1; j < 5; j++)
                {
                    if (j == 1) { size = new Size(4, 8); }
                    if (j == 2) { size = new Size(6, 12); }
                    if (j == 3) { size = new Size(8, 16); }
                    if (j == 4) { size = new Size(10, 20); }
                    var penModel = new PenModel(j, color, size.Width, size.Height, true, false, false);

                    this.Highlighters.Add(penModel);
                }
            }

            //Brush
            for (var i = 0; i < 5; i++)
            {
                var color = Colors.Black;
                if (i == 0)
                {
                    color = Colors.Black;
                }
                if (i == 1)
                {
                    color = Color.FromRgb(237, 28, 36);
                }
                if (i == 2)
                {
                    color = Color.FromRgb(0, 82, 255);
                }
                if (i == 3)
                {
                    color = Color.FromRgb(255, 252, 64);
                }
                if (i == 4)
                {
                    color = Colors.White;
                }
                // Brush presets keep a thin width with a growing height: 0.5x0.5, 0.5x1.5, 1x3 and
                // 1x6.
                Size size = new Size(2, 2);
                for (var j = 1; j < 5; j++)
                {
                    if (j == 1) { size = new Size(0.5, 0.5); }
                    if (j == 2) { size = new Size(0.5, 1.5); }
                    if (j == 3) { size = new Size(1, 3); }
                    if (j == 4) { size = new Size(1, 6); }
                    var penModel = new PenModel(j, color, size.Width, size.Height, false, true, false);
                    this.Brushes.Add(penModel);
                }
            }
        }

        /// <summary>
        /// Resolves the pen in priority order: the default pen, then the preset at the current tab
        /// and index, then customPen if one was given. A tab other than 0, 1 or 2 leaves the
        /// default in place.
        /// </summary>
        private void UpdatePen(PenModel customPen = null)
        {
            // Evaluated even when a tab later overrides it. In PT mode this indexes Pens[5], which
            // Init's 20 entries always cover.
            var pen = GetDefaultPen();

            if (SelectedTabIndex == 0)
            {
                pen = Pens[SelectedPenIndex];
            }
            else if (SelectedTabIndex == 1)
            {
                pen = Highlighters[SelectedPenIndex];
            }
            else if (SelectedTabIndex == 2)
            {
                pen = Brushes[SelectedPenIndex];
            }

            if (customPen != null)
            {
                pen = customPen;
            }

            // In config mode the choice, a custom pen included, goes only to the config model.
            // The engines are never touched here.
            if (_toolConfigModel != null)
            {
                if (_penNumber == 1)
                {
                    _toolConfigModel.Pen1 = pen;
                }
                else if (_penNumber == 2)
                {
                    _toolConfigModel.Pen2 = pen;
                }
                return;
            }

            // Slot 2 always goes to the main engine's SelectedPen2, even in PT mode.
            if (_penNumber == 1)
            {
                if (_isPTMode)
                {
                    Model.Common.PTEngine.SelectedPen = pen;
                }
                else
                {
                    Model.Common.Engine.SelectedPen = pen;
                }
            }
            else if (_penNumber == 2)
            {
                Model.Common.Engine.SelectedPen2 = pen;
            }
        }

        public PenModel GetDefaultPen()
        {
            if (_isPTMode)
            {
                // Index 5 is the second colour at j = 2, which gives a 2x2 preset by the layout
                // Init builds.
                return Pens[5];
            }
            return Config.Pen1;
        }
        public PenModel GetDefaultPen2()
        {
            return Config.Pen2;
        }

        /// <summary>
        /// Reads the slot's current pen from the same destination UpdatePen would write to. A
        /// custom pen is re-applied as it is; a preset moves the tab and index onto its position.
        /// With a penNumber other than 1 or 2, penModel stays null and the IsCustom read throws.
        /// </summary>
        public void UpdateToolWindow(int penNumber)
        {
            PenModel penModel = null;
            _penNumber = penNumber;
            if (_penNumber == 1)
            {
                if (_isPTMode)
                {
                    penModel = Model.Common.PTEngine.SelectedPen;
                }
                else if (_toolConfigModel != null)
                {
                    penModel = _toolConfigModel.Pen1;
                }
                else
                {
                    penModel = Model.Common.Engine.SelectedPen;
                }
            }
            else if (_penNumber == 2)
            {
                if (_toolConfigModel != null)
                {
                    penModel = _toolConfigModel.Pen2;
                }
                else
                {
                    penModel = Model.Common.Engine.SelectedPen2;
                }
            }

            if (penModel.IsCustom)
            {
                // The tab and index are left unchanged, so the palette keeps showing its previous
                // preset while the custom pen is active.
                this.UpdatePen(penModel);
            }
            else
            {
                if (Pens.Contains(penModel))
                {
                    // The tab is set first, so UpdatePen runs once with the new tab and the old
                    // index, then again with the matched index; the pen from the second call is
                    // what remains.
                    SelectedTabIndex = 0;
                    SelectedPenIndex = Pens.IndexOf(penModel);
                    return;
                }
                if (Highlighters.Contains(penModel))
                {
                    SelectedTabIndex = 1;
                    SelectedPenIndex = Highlighters.IndexOf(penModel);
                    return;
                }
                if (Brushes.Contains(penModel))
                {
                    SelectedTabIndex = 2;
                    SelectedPenIndex = Brushes.IndexOf(penModel);
                    return;
                }
            }
        }

        /// <summary>
        /// A tabIndex outside 0 to 2 leaves selectedPens null and throws; an index outside 0 to 19
        /// throws from the collection.
        /// </summary>
        public PenModel GetFindPenModel(int tabIndex, int penIndex)
        {
            ObservableCollection<PenModel> selectedPens = null;
            if (tabIndex == 0)
            {
                selectedPens = this.Pens;
            }
            else if (tabIndex == 1)
            {
                selectedPens = this.Highlighters;
            }
            else if (tabIndex == 2)
            {
                selectedPens = this.Brushes;
            }

            return selectedPens[penIndex];
        }
        /// <summary>
        /// Membership is tested with Contains, so it depends on PenModel's equality. A pen found in
        /// no list also returns 0, which looks the same as the pen tab.
        /// </summary>
        public int GetPenType(PenModel selectedPen)
        {
            if (Pens.Contains(selectedPen))
            {
                return 0;
            }
            if (Highlighters.Contains(selectedPen))
            {
                return 1;
            }
            if (Brushes.Contains(selectedPen))
            {
                return 2;
            }
            return 0;
        }
        /// <summary>
        /// Like GetPenType, it returns 0 both for the first entry of a list and for a pen found
        /// nowhere.
        /// </summary>
        public int GetPenIndex(PenModel selectedPen)
        {
            if (Pens.Contains(selectedPen))
            {
                return Pens.IndexOf(selectedPen);
            }
            if (Highlighters.Contains(selectedPen))
            {
                return Highlighters.IndexOf(selectedPen);
            }
            if (Brushes.Contains(selectedPen))
            {
                return Brushes.IndexOf(selectedPen);
            }
            return 0;
        }

        /// <summary>
        /// Writes straight to the engines and ignores _toolConfigModel, unlike UpdatePen; it also
        /// leaves the tab and index untouched.
        /// </summary>
        public void SetCustomPen(PenModel selectedPen)
        {
            if (_penNumber == 1)
            {
                if (_isPTMode)
                {
                    Model.Common.PTEngine.SelectedPen = selectedPen;
                }
                else
                {
                    Model.Common.Engine.SelectedPen = selectedPen;
                }
            }
            else if (_penNumber == 2)
            {
                Model.Common.Engine.SelectedPen2 = selectedPen;
            }
        }

        /// <summary>
        /// Changes only the index, so UpdatePen then reads it against whatever tab is current,
        /// which may not be the list the pen came from.
        /// </summary>
        public void SetPenIndex(PenModel selectedPen)
        {
            if (Pens.Contains(selectedPen))
            {
                SelectedPenIndex = Pens.IndexOf(selectedPen);
            }
            else if (Highlighters.Contains(selectedPen))
            {
                SelectedPenIndex = Highlighters.IndexOf(selectedPen);
            }
            else if (Brushes.Contains(selectedPen))
            {
                SelectedPenIndex = Brushes.IndexOf(selectedPen);
            }
        }

        /// <summary>
        /// Builds a pen for the current tab and records it in the shared list, but does not apply
        /// it anywhere; the caller receives it. ColorConverter accepts forms such as named colours
        /// or #RRGGBB, and an unparseable string throws.
        /// </summary>
        public PenModel AddCustomPen(string customColor, double customSize)
        {
            PenModel customPen = null;
            var step = 1;
            
            if (SelectedTabIndex == 0)
            {
                customPen = new PenModel(step, (Color)ColorConverter.ConvertFromString(customColor), customSize, customSize, false, false, true);
            }
            else if (SelectedTabIndex == 1)
            {
                // Keeps the preset highlighter ratio: a size of 5 gives 5x10.
                customPen = new PenModel(step, (Color)ColorConverter.ConvertFromString(customColor), customSize, customSize * 2, true, false, true);
            }
            else if (SelectedTabIndex == 2)
            {
                double thickness = 1;
                // Mirrors the brush presets' thin widths: a size of 0.8 gives 0.5x0.8, and a size
                // of 3 gives 1x3.
                if (customSize < 1) { thickness = 0.5; }
                customPen = new PenModel(step, (Color)ColorConverter.ConvertFromString(customColor), thickness, customSize, false, true, true);
            }

            // The newest pen goes first. With a tab outside 0 to 2, customPen is still null, and
            // null is inserted and returned.
            CustomPens.Insert(0, customPen);
            // Caps the list at 4: the fifth insert drops the last, oldest entry.
            if (CustomPens.Count > 4)
            {
                CustomPens.Remove(CustomPens.LastOrDefault());
            }
            return customPen;
        }
    }
}
