/*
 * Keeps one cursor marker per device id for display; each marker tracks a position and a
 * visibility and takes its size from the canvas eraser shape. AddCursor registers a new CursorInfo
 * in a dictionary for lookup by id and in an observable collection for binding. The Update
 * overloads move or hide the marker for a known id and ignore unknown ids. CursorInfo raises fresh
 * notices for Width and Height whenever the canvas raises EraserModeChanged, because those values
 * are read live from EraserShape.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ExtendedInkCanvas.Model
{
    public class SuperCursorModel : ModelBase
    {
        public ObservableCollection<CursorInfo> CursorPositions
        {
            get { return _cursorPositions; }
        }

        public Dictionary<int, CursorInfo> CursorDictionary
        {
            get { return _cursorDictionary; }
        }

        public ExtendedInkCanvas InkCanvas
        {
            get { return _inkCanvas; }
        }

        private ObservableCollection<CursorInfo> _cursorPositions = new ObservableCollection<CursorInfo>();
        private Dictionary<int, CursorInfo> _cursorDictionary = new Dictionary<int, CursorInfo>();
        private ExtendedInkCanvas _inkCanvas;

        public SuperCursorModel(ExtendedInkCanvas inkCanvas)
        {
            _inkCanvas = inkCanvas;
        }

        public void AddCursor(int deviceId)
        {
            CursorInfo info = new CursorInfo(_inkCanvas);

            // Dictionary.Add throws on an id already registered; because it runs before the
            // collection add, a duplicate leaves both containers unchanged.
            CursorDictionary.Add(deviceId, info);
            CursorPositions.Add(info);
        }

        public void Update(int deviceId, Point? lastPoint = null)
        {
            // The cursor is shown only for a registered id.
            if (lastPoint != null && CursorDictionary.ContainsKey(deviceId))
            {
                // A point shows a collapsed marker and moves it there, while a null point hides a
                // visible one.
                if (CursorDictionary[deviceId].IsVisible == Visibility.Collapsed)
                {
                    CursorDictionary[deviceId].IsVisible = Visibility.Visible;
                }

                CursorDictionary[deviceId].X = lastPoint.Value.X;
                CursorDictionary[deviceId].Y = lastPoint.Value.Y;
            }
            else if (CursorDictionary.ContainsKey(deviceId))
            {
                if (CursorDictionary[deviceId].IsVisible == Visibility.Visible)
                {
                    CursorDictionary[deviceId].IsVisible = Visibility.Collapsed;
                }
            }

        }

        /// <summary>
        /// With a point, applies the given visibility and position. Without a point, it only
        /// changes a marker that is currently Visible, so a Hidden or Collapsed marker keeps its
        /// state.
        /// </summary>
        public void Update(int deviceId, Point? lastPoint, Visibility visibility)
        {
            if (lastPoint != null && CursorDictionary.ContainsKey(deviceId))
            {
                CursorDictionary[deviceId].IsVisible = visibility;
                CursorDictionary[deviceId].X = lastPoint.Value.X;
                CursorDictionary[deviceId].Y = lastPoint.Value.Y;
            }
            else if (CursorDictionary.ContainsKey(deviceId))
            {
                if (CursorDictionary[deviceId].IsVisible == Visibility.Visible)
                {
                    CursorDictionary[deviceId].IsVisible = visibility;
                }
            }
        }

    }

    public class CursorInfo : ModelBase
    {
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

        public Visibility IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public double Width
        {
            get
            {
                // Read from the canvas on each access rather than stored, which is why the
                // eraser-mode handler only raises notices.
                return _inkCanvas.EraserShape.Width;
            }
        }

        public double Height
        {
            get
            {
                return _inkCanvas.EraserShape.Height;
            }
        }

        private double _x;
        private double _y;
        private ExtendedInkCanvas _inkCanvas;

        /// <summary>
        /// New markers start Collapsed, so a cursor stays hidden until Update receives a point for
        /// it.
        /// </summary>
        private Visibility _isVisible = Visibility.Collapsed;

        public CursorInfo(ExtendedInkCanvas inkCanvas)
        {
            _inkCanvas = inkCanvas;

            // Width and Height depend on the eraser shape, so their notices are raised on each
            // eraser mode change.
            inkCanvas.EraserModeChanged += inkCanvas_EraserModeChanged;
        }

        private void inkCanvas_EraserModeChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("Width");
            OnPropertyChanged("Height");
        }
    }

}
