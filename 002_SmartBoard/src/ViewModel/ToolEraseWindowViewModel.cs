/*
 * Holds the eraser palette shared by the board, the PT-mode palette and the config window. Every
 * instance reads the same static eraser list. Setting SelectedEraser pushes the change to exactly
 * one target: the PT engine, the config model or the main engine. The Clear entry is applied like
 * the others, but the palette then goes back to the eraser it showed before.
 */
using System.Collections.ObjectModel;
using SmartBoard.Model;
using SmartBoard.Common;

namespace SmartBoard.ViewModel
{
    public class ToolEraseWindowViewModel : ToolWindowBase
    {
        /// <summary>
        /// Backing field for SelectedEraser. Init and the Clear branch write it directly, so those
        /// writes skip the routing done by the setter.
        /// </summary>
        private EraserModel _selectedEraser;
        /// <summary>
        /// When true, eraser changes and editing-mode resets go to PTEngine instead of Engine. Only
        /// the bool constructor sets it.
        /// </summary>
        private bool _isPTMode = false;

        /// <summary>
        /// Static, so all instances show and change the same five EraserModel objects.
        /// </summary>
        private static ObservableCollection<EraserModel> _erasers = new ObservableCollection<EraserModel>();
        public ObservableCollection<EraserModel> Erasers { get { return _erasers; } }
        /// <summary>
        /// Index 3 is the Stroke eraser, the fourth entry added by Init.
        /// </summary>
        public EraserModel DefaultEraser { get { return Erasers[3]; } }
        public EraserModel SelectedEraser
        {
            get { return _selectedEraser; }
            set {
                var orgEraser = _selectedEraser;
                _selectedEraser = value;
                OnPropertyChanged("SelectedEraser");

                // The checks run in order, so a PT-mode instance never writes to a config model.
                if (_isPTMode)
                {
                    Model.Common.PTEngine.UpdateEraser();
                }
                else if (_toolConfigModel != null)
                {
                    // Config mode only records the choice and does not call any engine. If Clear
                    // is picked here, the config model keeps Clear even though the palette reverts
                    // below.
                    _toolConfigModel.Eraser = value;
                }
                else
                {
                    Model.Common.Engine.UpdateEraser();
                }

                // Reading value.EraserType here means value must not be null.
                if (value.EraserType == EraserModel.EraserTypes.Clear)
                {
                    _selectedEraser = orgEraser;
                    OnPropertyChanged("SelectedEraser");
                    if (_isPTMode)
                    {
                        Model.Common.PTEngine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.None;
                    }
                    else
                    {
                        Model.Common.Engine.SelectedEditingMode = ExtendedInkCanvas.ExtendedInkCanvas.EditingMode.None;
                    }
                }
            }
        }

        /// <summary>
        /// Only the first instance (the board's palette) registers with Engine; later ones
        /// (PT-Mate's palette) and the PT and config constructors do not.
        /// </summary>
        public ToolEraseWindowViewModel()
        {
            Model.Common.Engine.EraseWindowViewModel = Model.Common.Engine.EraseWindowViewModel ?? this;

            Init();
        }

        public ToolEraseWindowViewModel(bool ptMode)
        {
            _isPTMode = ptMode;
            Init();
        }

        private ToolConfigWindowViewModel _toolConfigModel = null;
        public ToolEraseWindowViewModel(ToolConfigWindowViewModel configModel)
        {
            _toolConfigModel = configModel;
            Init();
        }

        public bool IsConfigMode { get { return _toolConfigModel != null; } }

        private void Init()
        {
            if (Erasers.Count == 0)
            {
                Erasers.Add(new EraserModel(EraserModel.EraserTypes.CircleSmall, 25));
                Erasers.Add(new EraserModel(EraserModel.EraserTypes.CircleMiddle, 50));
                Erasers.Add(new EraserModel(EraserModel.EraserTypes.CircleLarge, 100));
                Erasers.Add(new EraserModel(EraserModel.EraserTypes.Stroke, 0));
                Erasers.Add(new EraserModel(EraserModel.EraserTypes.Clear, 0));
            }
            // Each instance starts from the configured eraser without going through the setter, so
            // nothing is notified and no engine is updated.
            _selectedEraser = Model.Common.Config.Eraser;
        }
    }
}
