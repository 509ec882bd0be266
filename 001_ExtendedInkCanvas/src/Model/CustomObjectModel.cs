/*
 * Models one object drawn on an ExtendedInkCanvas (a group of strokes, an image or a text box),
 * holding its position, size, rotation angle, font settings and selection flag, and raising a
 * property-change notification whenever one is set. On construction it hooks into the selection
 * events of its parent DataModel. Those handlers move, resize, rotate or hit-test the object and
 * report the new geometry back through MeasureChanged. Strokes are kept shifted so their bounds
 * start at the origin, with X and Y holding the offset, so canvas points are converted into that
 * local space before stroke hit tests. Binary serialization writes the scalar fields plus ISF
 * stroke bytes or raw image bytes. Deserialization finds the parent through ParentKey in
 * DataModel.SerializingDataModel, which must already hold it.
 */
using ExtendedInkCanvas.Args;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ExtendedInkCanvas.Model
{
    /// <summary>
    /// EICC가 그릴 수 있는 도형입니다.
    /// </summary>
    [Serializable]
    public class CustomObjectModel : ModelBase, ISerializable, IDisposable
    {
        /// <summary>
        /// 제어할 수 있는 컨트롤의 최소 크기를 정의합니다.
        /// 이유는 너무 리사이징 할 경우 Minus 영역으로 판정되어, 모델이 반응하지 않기 때문입니다.
        /// </summary>
        private Size _minSize = new Size(10, 10);

        /// <summary>
        /// Key of the owning DataModel, -1 until a constructor sets it. Init(true), ClearEvent and
        /// the deserialization constructor use it to look the parent up in
        /// DataModel.SerializingDataModel, and GetObjectData writes it out so a reloaded object can
        /// find its parent again.
        /// </summary>
        private long _parentKey = -1;
        public long ParentKey
        {
            get => _parentKey;
            set => _parentKey = value;
        }

        /// <summary>
        /// Chooses which branch the constructors, hit tests and serialization take: Stroke uses
        /// Strokes, Image uses ImageSource and _imageMemory, and Text uses Text and the font
        /// properties.
        /// </summary>
        private CustomObjectTypes _customObjectType;
        public CustomObjectTypes CustomObjectType
        {
            get => _customObjectType;
            set
            {
                _customObjectType = value;
                OnPropertyChanged("CustomObjectType");
            }
        }

        /// <summary>
        /// For Stroke objects these strokes are in local coordinates, because the constructor
        /// shifts them by (-X, -Y); canvas points must have X and Y removed before they are
        /// compared with them.
        /// </summary>
        private StrokeCollection _strokes;
        public StrokeCollection Strokes
        {
            get => _strokes;
            set
            {
                _strokes = value;
                OnPropertyChanged("Strokes");
            }
        }

        private ImageSource _imageSource;
        public ImageSource ImageSource
        {
            get => _imageSource;
            set
            {
                _imageSource = value;
                OnPropertyChanged("ImageSource");
            }
        }

        /// <summary>
        /// Holds the raw image file bytes behind ImageSource. LoadImage opens it with
        /// publiclyVisible set so GetObjectData can call GetBuffer on it. It stays open because the
        /// bitmap uses BitmapCacheOption.None and reads from its stream, and Dispose closes it.
        /// </summary>
        private MemoryStream _imageMemory;

        /// <summary>
        /// Source size: the stroke bounds, the image pixel size or the text rectangle. Width and
        /// Height change on resize while these keep the source size, and LoadImage resets them to
        /// the pixel size even on reload.
        /// </summary>
        private double _originWidth;
        public double OriginWidth
        {
            get => _originWidth;
            set
            {
                _originWidth = value;
                OnPropertyChanged("OriginWidth");
            }
        }

        /// <summary>
        /// Current displayed size. After any resize step that changes it, the value is at least
        /// _minSize (10), because the shrink is capped at size minus 10.
        /// </summary>
        private double _width;
        public double Width
        {
            get => _width;
            set
            {
                _width = value;
                OnPropertyChanged("Width");
            }
        }

        private double _originHeight;
        public double OriginHeight
        {
            get => _originHeight;
            set
            {
                _originHeight = value;
                OnPropertyChanged("OriginHeight");
            }
        }

        private double _height;
        public double Height
        {
            get => _height;
            set
            {
                _height = value;
                OnPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Top-left of the unrotated box in canvas coordinates; for strokes it is also the offset
        /// removed from every stroke point.
        /// </summary>
        private double _x;
        public double X
        {
            get => _x;
            set
            {
                _x = value;
                OnPropertyChanged("X");
            }
        }

        private double _y;
        public double Y
        {
            get => _y;
            set
            {
                _y = value;
                OnPropertyChanged("Y");
            }
        }

        /// <summary>
        /// Degrees, as set by the rotate handler. The value is not normalized, so it can pass 360
        /// or go below zero; D2R reduces it with % 360.
        /// </summary>
        private double _angle;
        /// <summary>
        /// 각도
        /// </summary>
        public double Angle
        {
            get => _angle;
            set
            {
                _angle = value;
                OnPropertyChanged("Angle");
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Only a real change raises IsSelected and runs ValidateText, so deselecting a
                // Text object whose text is blank removes it from the canvas.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");

                    // Text 타입이면서 선택되지 않은 상태 확인 후 Text 가 없으면 Remove 진행
                    ValidateText();
                }
            }
        }

        /// <summary>
        /// Starts empty, so a Text object that is deselected before anything is typed is removed by
        /// ValidateText.
        /// </summary>
        private string _text = string.Empty;
        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// Defaults for new text objects; they are saved and restored by name through
        /// SerializationInfo.
        /// </summary>
        private string _fontFamily = "Arial";
        public string FontFamily
        {
            get => _fontFamily;
            set
            {
                _fontFamily = value;
                OnPropertyChanged("FontFamily");
            }
        }

        private double _fontSize = 32;
        public double FontSize
        {
            get => _fontSize;
            set
            {
                _fontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        /// <summary>
        /// Stored as a string; Color.ToString gives the #AARRGGBB form, here white with full alpha.
        /// </summary>
        private string _fontColor = Colors.White.ToString();
        public string FontColor
        {
            get => _fontColor;
            set
            {
                _fontColor = value;
                OnPropertyChanged("FontColor");
            }
        }

        private Point _cursorPosition = new Point();
        public Point CursorPosition
        {
            get => _cursorPosition;
            set
            {
                // Only Text objects keep a cursor position, and for other types the assignment is
                // dropped. The notification is raised under the name "SetCursorPosition", not
                // "CursorPosition", so listeners must match that string.
                if (CustomObjectTypes.Text == CustomObjectType)
                {
                    _cursorPosition = value;
                    OnPropertyChanged("SetCursorPosition");
                }
            }
        }

        /// <summary>
        /// Parent whose selection events this object handles and whose MeasureChanged and
        /// ObjectModels it uses. After deserialization it stays null when ParentKey is not in
        /// SerializingDataModel.
        /// </summary>
        public DataModel NowDataModel { get; set; }

        /// <summary>
        /// The element rendering this object. Image and text hit tests, single and multi, run
        /// against it, so it must be set and placed in InkCanvas's visual tree.
        /// </summary>
        public FrameworkElement Control { get; set; }

        /// <summary>
        /// 초기화
        /// isSerialize 는 역직렬화 하기 전,
        /// static ConcurrentDictionary&lt;long, DataModel&gt; SerializingDataModel 에 할당했을 때를 의미합니다.
        /// </summary>
        /// <param name="isSerialize"></param>
        internal void Init(bool isSerialize = false)
        {
            // Unsubscribing first keeps handlers from being attached twice when Init runs again on
            // the same parent. With isSerialize the parent is taken from the static dictionary by
            // ParentKey; if the key is missing, nothing is attached and the object never reacts to
            // selection events.
            ClearEvent();
            if (isSerialize)
            {
                if (DataModel.SerializingDataModel.ContainsKey(ParentKey))
                {
                    DataModel.SerializingDataModel[ParentKey].SelectionMoving += NowDataModel_SelectionMoving;
                    DataModel.SerializingDataModel[ParentKey].SelectionRotating += NowDataModel_SelectionRotating;
                    DataModel.SerializingDataModel[ParentKey].SelectionResizing += NowDataModel_SelectionResizing;
                    DataModel.SerializingDataModel[ParentKey].SelectionComplete += NowDataModel_SelectionComplete;
                    DataModel.SerializingDataModel[ParentKey].SelectionManipulate += NowDataModel_SelectionManipulate;
                    DataModel.SerializingDataModel[ParentKey].MultiSelectionComplete += NowDataModel_MultiSelectionComplete;
                    DataModel.SerializingDataModel[ParentKey].SelectionClear += NowDataModel_SelectionClear;
                }
            }
            else
            {
                NowDataModel.SelectionMoving += NowDataModel_SelectionMoving;
                NowDataModel.SelectionRotating += NowDataModel_SelectionRotating;
                NowDataModel.SelectionResizing += NowDataModel_SelectionResizing;
                NowDataModel.SelectionComplete += NowDataModel_SelectionComplete;
                NowDataModel.SelectionManipulate += NowDataModel_SelectionManipulate;
                NowDataModel.MultiSelectionComplete += NowDataModel_MultiSelectionComplete;
                NowDataModel.SelectionClear += NowDataModel_SelectionClear;
            }
        }

        /// <summary>
        /// Hosting canvas. It is the coordinate reference for image and text hit tests and is used
        /// by Remove, so it must be set before either runs.
        /// </summary>
        public ExtendedInkCanvas InkCanvas { get; set; }

        /// <summary>
        /// The caller's collection is transformed in place and then stored by reference. Example:
        /// bounds at (50, 80) sized 120x40 give X=50, Y=80, Width=OriginWidth=120 and
        /// Height=OriginHeight=40, and the strokes are shifted by (-50, -80) so their bounds start
        /// at (0, 0).
        /// </summary>
        public CustomObjectModel(DataModel dataModel, StrokeCollection strokes)
        {
            // 1. 기본 초기화 작업
            this.ParentKey = dataModel.Key;
            this.NowDataModel = dataModel;
            this.Init();

            CustomObjectType = CustomObjectTypes.Stroke;

            Rect boundRect = strokes.GetBounds();

            // 2. 최대 크기를 가져와 모델의 크기 설정 및 InkCanvas 에 맞게 ReSize

            X = boundRect.Left;
            Y = boundRect.Top;
            Width = boundRect.Width;
            Height = boundRect.Height;
            OriginWidth = boundRect.Width;
            OriginHeight = boundRect.Height;

            Matrix translateMatrix = Matrix.Identity;
            translateMatrix.Translate(-X, -Y);
            // False leaves stylus tip shapes untransformed, which a pure translation would not
            // change anyway.
            strokes.Transform(translateMatrix, false);

            this.Strokes = strokes;
        }

        /// <summary>
        /// Brings a new stroke into this object's local space using the current X and Y, then
        /// appends its points onto Strokes[0] instead of adding a separate stroke, so the two are
        /// drawn as one stroke. The passed stroke is modified, and Strokes must hold at least one
        /// stroke.
        /// </summary>
        public void AddTransformStroke(Stroke stroke)
        {
            Matrix translateMatrix = Matrix.Identity;
            translateMatrix.Translate(-X, -Y);
            stroke.Transform(translateMatrix, false);

            Strokes[0].StylusPoints.Add(stroke.StylusPoints);
        }

        public CustomObjectModel(DataModel dataModel, string imagePath)
        {
            // Reads the whole file into memory. LoadImage then keeps the bytes in _imageMemory
            // after the file is closed.
            using (FileStream fileStream = File.OpenRead(imagePath))
            {
                byte[] bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, (int)fileStream.Length);
                CustomObjectModelImage(dataModel, bytes);
            }
        }

        public CustomObjectModel(DataModel dataModel, byte[] buffer)
        {
            CustomObjectModelImage(dataModel, buffer);
        }


        /// <summary>
        /// Shared body of both image constructors: it links to the parent, subscribes, then decodes
        /// the bytes, taking Width, Height, OriginWidth and OriginHeight from the pixel size.
        /// </summary>
        private void CustomObjectModelImage(DataModel dataModel, byte[] buffer)
        {
            // 1. 기본 초기화 작업
            this.ParentKey = dataModel.Key;
            this.NowDataModel = dataModel;
            this.Init();

            CustomObjectType = CustomObjectTypes.Image;

            LoadImage(buffer, false);
        }

        /// <summary>
        /// Rect 으로 Text 입력
        /// </summary>
        /// <param name="dataModel"></param>
        /// <param name="rect"></param>
        public CustomObjectModel(DataModel dataModel, Rect rect)
        {
            // 1. 기본 초기화 작업
            this.ParentKey = dataModel.Key;
            this.NowDataModel = dataModel;
            this.Init();

            CustomObjectType = CustomObjectTypes.Text;

            // Both sides must be under 30 for the default to apply, which catches a click or a
            // tiny drag. Example: a 10x10 rectangle becomes 200x100 at the same X and Y, while
            // 10x300 is kept as drawn.
            if (rect.Width < 30 && rect.Height < 30)
            {
                rect.Width = 200;
                rect.Height = 100;
            }

            // 2. 최대 크기를 가져와 모델의 크기 설정 및 InkCanvas 에 맞게 ReSize
            Width = rect.Width;
            Height = rect.Height;
            OriginWidth = rect.Width;
            OriginHeight = rect.Height;
            X = rect.X;
            Y = rect.Y;
        }

        private void LoadImage(byte[] buffer, bool isSerialize = false)
        {
            // publiclyVisible true is what lets GetBuffer succeed later; writable false keeps the
            // image bytes read-only.
            _imageMemory = new MemoryStream(buffer, 0, buffer.Length, false, true);
            _imageMemory.Position = 0;

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // With BitmapCacheOption.None the image keeps reading from its stream, so _imageMemory
            // is kept in a field rather than disposed here. Freeze then makes the bitmap immutable
            // and usable from other threads.
            image.CacheOption = BitmapCacheOption.None;
            image.StreamSource = _imageMemory;
            image.EndInit();
            image.Freeze();

            this.ImageSource = image;

            // 1. 사이즈가 있는 경우는 역직렬화의 경우가 아니기 때문에 바로 덮어씌워줍니다.
            if (isSerialize == false)
            {
                // 2. 최대 크기를 가져와 모델의 크기 설정 및 InkCanvas 에 맞게 ReSize
                Width = image.PixelWidth;
                Height = image.PixelHeight;
            }
            // The origin size always follows the decoded pixels, while Width and Height keep their
            // restored values when deserializing. Example: an 800x600 image saved after being
            // resized to 400x300 reloads as 400x300 with origin 800x600.
            OriginWidth = image.PixelWidth;
            OriginHeight = image.PixelHeight;
        }

        private void NowDataModel_SelectionManipulate(object sender, ManipulationDeltaEventArgs e)
        {
            // Touch manipulation moves the object by the raw translation delta in canvas axes.
            // Unlike the other handlers it does not check IsSelected or call MeasureChanged, so
            // each model subscribed to this parent is moved.
            X = X + e.DeltaManipulation.Translation.X;
            Y = Y + e.DeltaManipulation.Translation.Y;
        }

        private void NowDataModel_SelectionResizing(object sender, SelectionResizingEventArgs e)
        {
            // Each handle's drag delta is treated as measured along the object's own rotated axes.
            // Top and left handles shrink by the delta as given and bottom and right handles
            // negate it, while Math.Min caps the shrink at size minus _minSize. The extra sine and
            // cosine terms move X and Y so the edge opposite the dragged handle stays fixed on
            // screen for a box rotated about its center.
            if (IsSelected)
            {
                double newWidth = Width;
                double newHeight = Height;
                double newLeft = X;
                double newTop = Y;
                double radAngle = Angle * Math.PI / 180;

                if (e.ResizeMode == SelectionResizingEventArgs.ResizeModes.TopLeft)
                {
                    // Example at Angle 0 with Height 100: a VerticalChange of 5 gives vertical 5,
                    // so Y grows by 5 and Height becomes 95. At Height 12 a change of 8 is capped
                    // at 2, leaving Height 10. Dragging up by 20 gives Height 120 and Y 20
                    // smaller.
                    double vertical = Math.Min(e.DragDeltaEventArgs.VerticalChange, newHeight - _minSize.Height);
                    newTop = newTop + vertical * Math.Cos(-radAngle) + 0.5 * vertical * (1 - Math.Cos(-radAngle));
                    newLeft = newLeft + vertical * Math.Sin(-radAngle) - 0.5 * vertical * Math.Sin(-radAngle);
                    newHeight -= vertical;
                    // Same pattern horizontally: at Angle 0 a HorizontalChange of -20 on width 200
                    // moves X left by 20 and makes Width 220, so the right edge stays in place.
                    double horizontal = Math.Min(e.DragDeltaEventArgs.HorizontalChange, newWidth - _minSize.Width);
                    newTop = newTop + horizontal * Math.Sin(radAngle) - 0.5 * horizontal * Math.Sin(radAngle);
                    newLeft = newLeft + horizontal * Math.Cos(radAngle) + 0.5 * horizontal * (1 - Math.Cos(radAngle));
                    newWidth -= horizontal;
                }
                else if (e.ResizeMode == SelectionResizingEventArgs.ResizeModes.TopRight)
                {
                    double vertical = Math.Min(e.DragDeltaEventArgs.VerticalChange, newHeight - _minSize.Height);
                    newTop = newTop + vertical * Math.Cos(-radAngle) + 0.5 * vertical * (1 - Math.Cos(-radAngle));
                    newLeft = newLeft + vertical * Math.Sin(-radAngle) - 0.5 * vertical * Math.Sin(-radAngle);
                    newHeight -= vertical;
                    // Right-side handles negate the drag, so moving right by 20 gives -20 and
                    // Width grows by 20. At Angle 0 both position terms are zero and X does not
                    // move; at other angles the top-left is nudged to keep the left edge fixed.
                    double horizonta = Math.Min(-e.DragDeltaEventArgs.HorizontalChange, newWidth - _minSize.Width);
                    newTop -= 0.5 * horizonta * Math.Sin(radAngle);
                    newLeft += horizonta * 0.5 * (1 - Math.Cos(radAngle));
                    newWidth -= horizonta;
                }
                else if (e.ResizeMode == SelectionResizingEventArgs.ResizeModes.TopCenter)
                {
                    double vertical = Math.Min(e.DragDeltaEventArgs.VerticalChange, newHeight - _minSize.Height);
                    newTop = newTop + vertical * Math.Cos(-radAngle) + 0.5 * vertical * (1 - Math.Cos(-radAngle));
                    newLeft = newLeft + vertical * Math.Sin(-radAngle) - 0.5 * vertical * Math.Sin(-radAngle);
                    newHeight -= vertical;
                }
                else if (e.ResizeMode == SelectionResizingEventArgs.ResizeModes.MiddleLeft)
                {
                    double horizontal = Math.Min(e.DragDeltaEventArgs.HorizontalChange, newWidth - _minSize.Width);
                    newTop = newTop + horizontal * Math.Sin(radAngle) - 0.5 * horizontal * Math.Sin(radAngle);
                    newLeft = newLeft + horizontal * Math.Cos(radAngle) + 0.5 * horizontal * (1 - Math.Cos(radAngle));
                    newWidth -= horizontal;
                }
                else if (e.ResizeMode == SelectionResizingEventArgs.ResizeModes.MiddleRight)
                {
                    double horizonta = Math.Min(-e.DragDeltaEventArgs.HorizontalChange, newWidth - _minSize.Width);
                    newTop -= 0.5 * horizonta * Math.Sin(radAngle);
                    newLeft += horizonta * 0.5 * (1 - Math.Cos(radAngle));
                    newWidth -= horizonta;
                }
                else if (e.ResizeMode == SelectionResizingEventArgs.ResizeModes.BottomLeft)
                {
                    // Bottom handles negate the vertical drag the same way: dragging down by 15 at
                    // Angle 0 adds 15 to Height and leaves Y unchanged.
                    double vertical = Math.Min(-e.DragDeltaEventArgs.VerticalChange, newHeight - _minSize.Height);
                    newTop += 0.5 * vertical * (1 - Math.Cos(-radAngle));
                    newLeft -= vertical * 0.5 * Math.Sin(-radAngle);
                    newHeight -= vertical;
                    double horizontal = Math.Min(e.DragDeltaEventArgs.HorizontalChange, newWidth - _minSize.Width);
                    newTop = newTop + horizontal * Math.Sin(radAngle) - 0.5 * horizontal * Math.Sin(radAngle);
                    newLeft = newLeft + horizontal * Math.Cos(radAngle) + 0.5 * horizontal * (1 - Math.Cos(radAngle));
                    newWidth -= horizontal;
                }
                else if (e.ResizeMode == SelectionResizingEventArgs.ResizeModes.BottomCenter)
                {
                    double vertical = Math.Min(-e.DragDeltaEventArgs.VerticalChange, newHeight - _minSize.Height);
                    newTop += 0.5 * vertical * (1 - Math.Cos(-radAngle));
                    newLeft -= vertical * 0.5 * Math.Sin(-radAngle);
                    newHeight -= vertical;
                }
                else if (e.ResizeMode == SelectionResizingEventArgs.ResizeModes.BottomRight)
                {
                    double vertical = Math.Min(-e.DragDeltaEventArgs.VerticalChange, newHeight - _minSize.Height);
                    newTop += 0.5 * vertical * (1 - Math.Cos(-radAngle));
                    newLeft -= vertical * 0.5 * Math.Sin(-radAngle);
                    newHeight -= vertical;
                    double horizontal = Math.Min(-e.DragDeltaEventArgs.HorizontalChange, newWidth - _minSize.Width);
                    newTop -= 0.5 * horizontal * Math.Sin(radAngle);
                    newLeft += horizontal * 0.5 * (1 - Math.Cos(radAngle));
                    newWidth -= horizontal;
                }
                // All four values are set before MeasureChanged so the parent sees one finished
                // box; each setter still raises its own notification first.
                Width = newWidth;
                X = newLeft;
                Height = newHeight;
                Y = newTop;

                NowDataModel.MeasureChanged(this);
            }
        }

        private void NowDataModel_SelectionRotating(object sender, SelectionRotatingDeltaEventArgs e)
        {
            if (IsSelected)
            {
                // The pointer vector from the rotation center is compared with the vector at drag
                // start. Vector.AngleBetween gives a signed angle in degrees, which is rounded to
                // whole degrees and added to the angle the drag started from. Example: StartAngle
                // 30, start vector (1, 0) and current vector (0, 1) give 90, so Angle becomes 120.
                Vector v = Point.Subtract(e.CurrentPoint, e.CenterPoint);
                double angle = Vector.AngleBetween(e.StartVector, v);
                this.Angle = e.StartAngle + Math.Round(angle, 0);

                NowDataModel.MeasureChanged(this);
            }
        }

        // 2D회전행렬을 이용한 벡터 회전 시키기
        private System.Windows.Vector RotateVector2D(double x0, double y0, double rad)
        {
            //점(x0, y0)을 원점으로 rad만큼 회전시키는 2D 회전행렬을 원점(0, 0)에 이동시킨 Vector.

            return new System.Windows.Vector()
            {
                X = x0 * Math.Cos(rad) - y0 * Math.Sin(rad),
                Y = x0 * Math.Sin(rad) + y0 * Math.Cos(rad)
            };
        }


        private double D2R(double angle)
        {
            // Reduces the angle with % 360 before converting to radians and keeps its sign, so 450
            // gives 90 (pi/2) and -90 stays -90.
            return angle % 360 * Math.PI / 180;
        }

        private void NowDataModel_SelectionMoving(object sender, SelectionMovingEventArgs e)
        {
            if (IsSelected)
            {
                // Multi-selection deltas are added as plain canvas offsets. A single-selection
                // delta is rotated by Angle before it is added, treating it as measured along the
                // object's rotated axes. Example: Angle 90 and a drag of (10, 0) give (0, 10),
                // moving the object 10 down.
                if (!e.IsSingle)
                {
                    X += e.DragDeltaEvent.HorizontalChange;
                    Y += e.DragDeltaEvent.VerticalChange;
                }
                else
                {
                    System.Windows.Vector v = RotateVector2D(e.DragDeltaEvent.HorizontalChange, e.DragDeltaEvent.VerticalChange, D2R(Angle));
                    X += v.X;
                    Y += v.Y;


                }
                NowDataModel.MeasureChanged(this);
            }
        }

        /// <summary>
        /// 선택이 완료된 항목이 현재 모델일 경우,
        /// IsSelect 를 true 로 할 당합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NowDataModel_SelectionComplete(object sender, SelectionEventArgs e)
        {
            // This handler runs for selected and unselected models alike. A model that is not hit
            // is left untouched and keeps its IsSelected value.
            bool checkIsSelected = false;
            // 2. Hit 테스트에 성공했는지 확인합니다.
            if (CustomObjectType == CustomObjectTypes.Stroke)
            {
                // inkCanvas 의 중앙과 CustomObject 의 중앙을 기준으로 이동하기 때문에,
                // CustomObject 의 Position 만큼 기준을 이동해주습니다.
                // Stroke Hit 테스트는 이동된 상태의 률을 기준으로 하기 때문에 x, y 좌표를 변환해주어야 함.
                // InkCanvas.TranslatePoint() 는 원을 기준좌표로 하므로 사용 불가.
                Point movePoint = new Point(e.SelectedPoint.X - X, e.SelectedPoint.Y - Y);
                // Example: a click at (130, 95) on strokes with X=50 and Y=80 is tested at (80,
                // 15) in the strokes' local space.
                StrokeCollection hitStrokes = Strokes.HitTest(movePoint);
                if (hitStrokes.Count > 0)
                {
                    checkIsSelected = true;
                }
            }
            else
            {
                // Image and text objects map the canvas point into Control's coordinates and count
                // any visual hit inside Control, so the test follows the control's rendered shape.
                Point pointToTest = InkCanvas.TranslatePoint(e.SelectedPoint, Control);
                HitTestResult hitTest = VisualTreeHelper.HitTest(Control, pointToTest);
                if (hitTest != null)
                {
                    checkIsSelected = true;
                }
            }

            if (checkIsSelected)
            {
                if (e.SelectedModel != null)
                {
                    // Every model on the DataModel runs this handler with the same args. When
                    // several are hit, the one with the higher index in ObjectModels ends up in
                    // SelectedModel, and a model with a lower index than the current holder
                    // returns without claiming it. A holder that is replaced is deselected.
                    int thisIndex = NowDataModel.ObjectModels.IndexOf(this);
                    int holderIndex = NowDataModel.ObjectModels.IndexOf(e.SelectedModel);
                    // thisIndex 이 작을수록 (인덱스 순서는 위쪽 그림일 수록 낮음)
                    if (thisIndex < holderIndex)
                    {
                        return;
                    }
                    e.SelectedModel.IsSelected = false;
                }
                e.SelectedModel = this;
                IsSelected = true;
            }
        }


        private void NowDataModel_MultiSelectionComplete(object sender, MultiSelectionEventArgs e)
        {
            // Marquee selection picks only objects that lie fully inside the rectangle. For
            // strokes the rectangle is shifted by (-X, -Y) into local space, and HitTest with 100
            // requires each stroke to be entirely inside. Every stroke must pass, so a
            // half-covered group is skipped, while an empty Strokes matches 0 == 0.
            bool checkIsSelected = false;
            if (CustomObjectType == CustomObjectTypes.Stroke)
            {
                Rect movedRect = new Rect(
                    e.SelectionRect.Left - X,
                    e.SelectionRect.Top - Y,
                    e.SelectionRect.Width,
                    e.SelectionRect.Height);

                StrokeCollection hitStrokes = Strokes.HitTest(movedRect, 100);
                if (hitStrokes.Count == Strokes.Count)
                {
                    checkIsSelected = true;
                }
            }
            else
            {
                try
                {
                    // The control's full local bounds are mapped into canvas coordinates and must
                    // fit inside SelectionRect; under a rotation transform this is the
                    // axis-aligned box around the rotated control. Any exception, such as a null
                    // Control or no common ancestor with InkCanvas, is swallowed and the object is
                    // simply not added.
                    GeneralTransform transform = Control.TransformToVisual(InkCanvas);
                    Rect bounds = transform.TransformBounds(new Rect(0, 0, Control.ActualWidth, Control.ActualHeight));
                    if (e.SelectionRect.Contains(bounds))
                    {
                        checkIsSelected = true;
                    }
                }
                catch
                {
                }
            }
            if (checkIsSelected)
            {
                // SelectedModels 는 2개 이상 선택할 수 있는 이유로 바로 할당해주어도 됩니다.
                e.SelectedModels.Add(this);
                IsSelected = true;
            }
        }

        private void NowDataModel_SelectionClear(object sender, EventArgs e)
        {
            // Deselecting through this path also removes a blank Text object, because the
            // IsSelected setter runs ValidateText.
            if (IsSelected)
            {
                IsSelected = false;
            }
        }

        private void ValidateText()
        {
            // Removes only an unselected Text object whose text is null, empty or whitespace;
            // stroke and image objects are never removed here.
            if (IsSelected == false && CustomObjectType == CustomObjectTypes.Text && string.IsNullOrWhiteSpace(Text))
            {
                Remove();
            }
        }

        /// <summary>
        /// 자신을 ByteArray 로 직렬화
        /// </summary>
        /// <returns></returns>
        public MemoryStream Serialize()
        {
            // BinaryFormatter calls GetObjectData below to write the fields. The stream is rewound
            // to 0 so the caller can read it from the start, and the caller must dispose it.
            BinaryFormatter ser = new BinaryFormatter();

            MemoryStream serializationStream = new MemoryStream();
            ser.Serialize(serializationStream, this);
            serializationStream.Position = 0;

            return serializationStream;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the fields shared by all types. NowDataModel, Control, InkCanvas, IsSelected
            // and CursorPosition are not written and come back unset or default on reload.
            info.AddValue("ParentKey", ParentKey);
            info.AddValue("CustomObjectType", CustomObjectType);
            info.AddValue("X", X);
            info.AddValue("Y", Y);
            info.AddValue("Width", Width);
            info.AddValue("Height", Height);
            info.AddValue("Angle", Angle);
            info.AddValue("OriginWidth", OriginWidth);
            info.AddValue("OriginHeight", OriginHeight);
            info.AddValue("Text", Text);
            info.AddValue("FontFamily", FontFamily);
            info.AddValue("FontSize", FontSize);
            info.AddValue("FontColor", FontColor);

            // Stroke 인 경우 변환된 Stroke 를 파일로 추가해줍니다.
            if (CustomObjectType == CustomObjectTypes.Stroke)
            {
                if (Strokes != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Strokes are saved in ISF form, still in local coordinates. Setting
                        // Capacity to Length trims the backing array so GetBuffer returns exactly
                        // the saved bytes with no unused tail.
                        Strokes.Save(ms);
                        ms.Capacity = (int)ms.Length;

                        info.AddValue("Strokes", ms.GetBuffer());
                    }
                }
            }
            // Image 인 경우 파일 데이터를 넣어줍니다.
            else if (CustomObjectType == CustomObjectTypes.Image)
            {
                if (ImageSource != null)
                {
                    // GetBuffer works because LoadImage created the stream publicly visible over
                    // the whole byte array, so this is the original file bytes. When a key is
                    // skipped because Strokes or ImageSource is null, the deserialization
                    // constructor's GetValue for it throws SerializationException.
                    info.AddValue("_imageMemory", _imageMemory.GetBuffer());
                }
            }
        }

        public CustomObjectModel(SerializationInfo info, StreamingContext context)
        {
            // ParentKey 을 바탕으로 부모 DataModel 을 읽어옵니다.
            ParentKey = (long)info.GetValue("ParentKey", typeof(long));
            // Precondition: the parent DataModel must already be registered in
            // SerializingDataModel under this key. Otherwise NowDataModel stays null and
            // Init(true) attaches no handlers.
            if (DataModel.SerializingDataModel.ContainsKey(ParentKey))
            {
                NowDataModel = DataModel.SerializingDataModel[ParentKey];
            }

            Init(true);
            CustomObjectType = (CustomObjectTypes)info.GetValue("CustomObjectType", typeof(CustomObjectTypes));
            X = info.GetDouble("X");
            Y = info.GetDouble("Y");
            // For images, LoadImage below overwrites these with the decoded pixel size.
            OriginWidth = info.GetDouble("OriginWidth");
            OriginHeight = info.GetDouble("OriginHeight");
            Width = info.GetDouble("Width");
            Height = info.GetDouble("Height");
            Angle = info.GetDouble("Angle");
            Text = info.GetString("Text");
            FontFamily = info.GetString("FontFamily");
            FontSize = info.GetDouble("FontSize");
            FontColor = info.GetString("FontColor");

            if (CustomObjectType == CustomObjectTypes.Stroke)
            {
                byte[] bytes = (byte[])info.GetValue("Strokes", typeof(byte[]));
                using (MemoryStream ms = new MemoryStream(bytes))
                {
                    // The ISF bytes are already in local space, so the X and Y restored above put
                    // the strokes back where they were.
                    Strokes = new StrokeCollection(ms);
                }
            }
            // Image 인 경우 파일 데이터를 넣어줍니다.
            else if (CustomObjectType == CustomObjectTypes.Image)
            {
                byte[] bytes = (byte[])info.GetValue("_imageMemory", typeof(byte[]));
                LoadImage(bytes, true);
            }
        }

        private void ClearEvent()
        {
            // Clearing the selection first means a selected Text object with blank text is removed
            // through ValidateText during this call. Handlers are then removed from both the
            // dictionary entry and NowDataModel, since either can be absent.
            IsSelected = false;
            // 해당 모델은 중심 Model 이 이미 Remove 되어도, 개별 삭제 처리가 필요.
            if (DataModel.SerializingDataModel != null)
            {
                if (DataModel.SerializingDataModel.ContainsKey(ParentKey))
                {
                    DataModel.SerializingDataModel[ParentKey].SelectionMoving -= NowDataModel_SelectionMoving;
                    DataModel.SerializingDataModel[ParentKey].SelectionRotating -= NowDataModel_SelectionRotating;
                    DataModel.SerializingDataModel[ParentKey].SelectionResizing -= NowDataModel_SelectionResizing;
                    DataModel.SerializingDataModel[ParentKey].SelectionComplete -= NowDataModel_SelectionComplete;
                    DataModel.SerializingDataModel[ParentKey].SelectionManipulate -= NowDataModel_SelectionManipulate;
                    DataModel.SerializingDataModel[ParentKey].MultiSelectionComplete -= NowDataModel_MultiSelectionComplete;
                    DataModel.SerializingDataModel[ParentKey].SelectionClear -= NowDataModel_SelectionClear;
                }
            }

            if (NowDataModel != null)
            {
                NowDataModel.SelectionMoving -= NowDataModel_SelectionMoving;
                NowDataModel.SelectionRotating -= NowDataModel_SelectionRotating;
                NowDataModel.SelectionResizing -= NowDataModel_SelectionResizing;
                NowDataModel.SelectionComplete -= NowDataModel_SelectionComplete;
                NowDataModel.SelectionManipulate -= NowDataModel_SelectionManipulate;
                NowDataModel.MultiSelectionComplete -= NowDataModel_MultiSelectionComplete;
                NowDataModel.SelectionClear -= NowDataModel_SelectionClear;
            }
        }
        public void Dispose()
        {
            // Releases the image bytes. Handlers are detached and the selection cleared
            // afterwards, so a disposed object stops reacting to the parent's events.
            if (_imageMemory != null)
            {
                _imageMemory.Close();
                _imageMemory.Dispose();
                _imageMemory = null;
            }

            ClearEvent();
            IsSelected = false;
        }
        ~CustomObjectModel()
        {

        }
        /// <summary>
        /// CustomObject 를 삭제합니다.
        /// DataModel > ObjectModels 에서 삭제합니다.
        /// </summary>
        public void Remove()
        {
            // Detaches from the parent's events before asking InkCanvas to drop this object, so
            // the removed object stops reacting. InkCanvas must be set.
            this.ClearEvent();
            InkCanvas.RemoveObjectCollectionsOnly(this, false);
        }

        internal void UpdateSelected()
        {
            // Raises IsSelected without changing it so bindings re-read the current value; the
            // setter cannot do this because it ignores unchanged values.
            OnPropertyChanged("IsSelected");
        }
    }
}
