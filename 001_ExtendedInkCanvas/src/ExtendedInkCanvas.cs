/*
 * A WPF ink control that turns stylus, mouse, relayed touch and raw touch input into drawing,
 * erasing, selecting, area capture and text placement on the current DataModel page. Each input
 * device is folded into one of 21 slots. A press opens a point collection for its slot, moves
 * append to it, and the release ends it according to SelectedEditingMode: as a stroke, an erase
 * end, a selection, a cropped image or a text box. Live ink comes from one custom dynamic renderer
 * per slot, built in OnApplyTemplate, which must run before any input handler because they all use
 * the template parts. Large touch contacts start palm handling, which disables the renderers,
 * drops collected points and erases under the palm until the next release. Object changes restart
 * a two-second timer whose tick renders a small thumbnail into the DataModel, while copy, cut and
 * paste carry selected models as serialized streams.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;
using System.Windows.Media.Effects;
using ExtendedInkCanvas.Common;
using ExtendedInkCanvas.Model;
using ExtendedInkCanvas.Command;
using System.Windows.Media.Imaging;
using ExtendedInkCanvas.Args;

namespace ExtendedInkCanvas {
    /// <summary>
    /// A templated control whose default style is found through the key override in the static
    /// constructor. Its template must name inkInput, multiSelectBox, groupSelectionArea,
    /// superCursor, btnPaste, btnPasteCancel and canvasManip.
    /// </summary>
    public class ExtendedInkCanvas : Control {
        #region プロパティ

        /// <summary>
        /// Gives other types in the assembly the per-slot point collections; it returns the same
        /// dictionary the input handlers fill.
        /// </summary>
        internal Dictionary<int, StylusPointCollection> CollectedPoints { get { return _collectedPoints; } }

        private InkPresenter _inkInput;

        /// <summary>
        /// The rubber-band rectangle shown during Select, SelectCapture and Text drags. On release
        /// its Canvas position and size are read back to build the selection, capture or text
        /// rectangle.
        /// </summary>
        private MultiSelectBox _multiSelectBox;

        private GroupSelectionArea _groupSelectionArea;

        private SuperCursor _superCursor;

        private SuperCursorModel _superCursorModel;

        /// <summary>
        /// Created on first read and tied to this canvas. OnApplyTemplate makes it the cursor
        /// part's DataContext and adds one cursor per slot, so the input handlers can update
        /// cursors by slot id.
        /// </summary>
        public SuperCursorModel SuperCursorModel {
            get {
                if (_superCursorModel == null) {
                    _superCursorModel = new SuperCursorModel(this);
                }

                return _superCursorModel;
            }
        }
        /// <summary>
        /// When true, ThumbRenderReal returns without rendering, so the DataModel thumbnail stays
        /// as it was.
        /// </summary>
        public bool IsTransparentMode { get; set; }


        /// <summary>
        /// Debounce timer for thumbnails. CreateThumbRender restarts it, and only a tick two
        /// seconds after the last restart renders.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _thumbTimer = new System.Windows.Threading.DispatcherTimer();


        #region IsErasing

        /// <summary>
        /// The slot that currently owns the eraser, or -1 when none does. It is set by the first
        /// IsErasing call and released in OnDrawingUp when that slot lifts in Erase mode.
        /// </summary>
        int erasingId = -1;

        /// <summary>
        /// Claims the eraser for the first slot that asks and afterwards answers true only for that
        /// slot. Example: with erasingId at -1, slot 3 asks and gets true; slot 5 then gets false,
        /// and slot 3 keeps getting true until its release resets erasingId to -1.
        /// </summary>
        public bool IsErasing(int id) {

            if (erasingId < 0) {
                erasingId = id;
                return true;
            }

            if (erasingId != id) {
                return false;
            }
            return true;
        }

        #endregion


        #region NowDataModel

        /// <summary>
        /// The page that every add, remove, selection, erase and thumbnail goes to. The constructor
        /// gives each canvas its own new DataModel, and the methods here dereference it without a
        /// null check.
        /// </summary>
        public DataModel NowDataModel {
            get { return (DataModel)GetValue(NowDataModelProperty); }
            set { SetValue(NowDataModelProperty, value); }
        }
        public static readonly DependencyProperty NowDataModelProperty = DependencyProperty.Register(
            "NowDataModel", typeof(DataModel), typeof(ExtendedInkCanvas), new PropertyMetadata(null));



        #endregion


        #region CustomContextMenu

        public ContextMenu CustomContextMenu {
            get { return (ContextMenu)GetValue(CustomContextMenuProperty); }
            set { SetValue(CustomContextMenuProperty, value); }
        }

        public static readonly DependencyProperty CustomContextMenuProperty = DependencyProperty.Register(
            "CustomContextMenu", typeof(ContextMenu), typeof(ExtendedInkCanvas));

        #endregion


        #region ClonedData

        /// <summary>
        /// Serialized copies of the selected models, filled by Copy and Cut. Paste consumes and
        /// disposes every stream and then sets this back to null.
        /// </summary>
        public List<MemoryStream> ClonedData {
            get { return (List<MemoryStream>)GetValue(ClonedDataProperty); }
            set { SetValue(ClonedDataProperty, value); }
        }
        public static readonly DependencyProperty ClonedDataProperty = DependencyProperty.Register(
            "ClonedData", typeof(List<MemoryStream>), typeof(ExtendedInkCanvas), new PropertyMetadata(null));

        #endregion


        #region ClipBoundary

        public bool ClipBoundary {
            get { return (bool)GetValue(ClipBoundaryProperty); }
            set { SetValue(ClipBoundaryProperty, value); }
        }
        public static readonly DependencyProperty ClipBoundaryProperty = DependencyProperty.Register(
            "ClipBoundary", typeof(bool), typeof(ExtendedInkCanvas), new PropertyMetadata(false));

        #endregion


        #region SelectedEditingMode

        //SelectedEditingMode定義
        public enum EditingMode {
            None = 0,     //未定義
            Select = 1,  //選択
            Ink = 2,    //ペン/ハイライタ
            Erase = 3,  //消しゴム
            Text = 4,   //テキスト
            SelectCapture = 5   //領域キャプチャのみ利用可。切取モードで利用可
        }

        public EditingMode SelectedEditingMode {
            get { return (EditingMode)GetValue(SelectedEditingModeProperty); }
            set { SetValue(SelectedEditingModeProperty, value); }
        }

        /// <summary>
        /// Defaults to Ink. Every change, including those made from inside OnDrawingUp and
        /// AddObject(Rect), runs RaiseEditingModeChanged, which clears the selection when the mode
        /// leaves Select.
        /// </summary>
        public static readonly DependencyProperty SelectedEditingModeProperty = DependencyProperty.Register(
            "SelectedEditingMode", typeof(EditingMode), typeof(ExtendedInkCanvas), new PropertyMetadata(EditingMode.Ink, (obj, e) => {
                var cmp = (ExtendedInkCanvas)obj;
                cmp.RaiseEditingModeChanged(e);
            }));


        //新たにselectedEditingMode設定.
        public EditingMode SelectedEditingModeSafe { get; set; }


        #endregion

        /// <summary>
        /// Set when a touch contact of area 770 or more starts palm tracking, and cleared by that
        /// touch's up. While it is set, touch moves keep reporting to SendPalmErase and further
        /// large touch downs are ignored.
        /// </summary>
        private bool okArea = false;

        #region SelectedInkMode



        public enum InkMode {
            Pen,
            Highlighter
        }
        private InkMode _selectedInkMode = InkMode.Pen;

        /// <summary>
        /// Setting raises InkModeChanged on every assignment, including when the value does not
        /// change.
        /// </summary>
        public InkMode SelectedInkMode {
            get {
                return _selectedInkMode;
            }
            set {
                _selectedInkMode = value;
                RaiseInkModeChanged();
            }
        }

        public string DefaultFontFamily {
            get { return _defaultFontFamily; }
            set { _defaultFontFamily = value; }
        }

        public int DefaultFontSize {
            get { return _defaultFontSize; }
            set { _defaultFontSize = value; }
        }

        #endregion

        #region UsePalmErase



        /// <summary>
        /// Read by SendPalmErase. When false, palm reports from touch are ignored entirely.
        /// </summary>
        public bool UsePalmErase { get; set; }


        #endregion

        #region SelectedEraserMode

        public enum EraserMode {
            Circle,
            Area,
            Stroke
        }
        private EraserMode _selectedEraserMode = EraserMode.Circle;
        /// <summary>
        /// エレイサーモードのデフォルトを取得・設定します。
        /// </summary>
        public EraserMode SelectedEraserMode {
            get {
                return _selectedEraserMode;
            }
            // Raises EraserModeChanged on every set, also when SetEraser passes the mode that is
            // already current.
            set {
                _selectedEraserMode = value;
                RaiseEraserModeChanged();
            }
        }
        #endregion


        #region IsPalm

        /// <summary>
        /// パームリジェクションが発生しているかを取得します。
        /// </summary>
        private bool _isPalm = false;

        /// <summary>
        /// True from a small-area palm report in SendPalmErase until the next stylus or relayed
        /// touch up. While it is true, downs are swallowed and the up raises Erased for the palm
        /// slot.
        /// </summary>
        public bool IsPalm {
            get {
                return _isPalm;
            }
        }

        #endregion

        #region InputCount

        /// <summary>
        /// 入力の大小を設定します。パームリジェクションに使用します。
        /// </summary>
        private static int _inputCount = 21;

        /// <summary>
        /// 入力の大小を設定します。パームリジェクションに使用します。
        /// </summary>
        public int InputCount {
            get {
                return _inputCount;
            }
        }

        /// <summary>
        /// デバイスIDを 0 - (InputCount-1)　に変換する.
        /// </summary>
        /// <param name="realDeviceId"></param>
        /// <returns></returns>
        public static int TranscodingDeviceID(int realDeviceId) {
            // Folds device ids into slots 0 to 20 by remainder, so ids 3 and 24 share slot 3 and
            // cannot draw at the same time.
            return realDeviceId % _inputCount;
        }

        #endregion

        #region DefaultDrawingAttributes

        /// <summary>
        /// ノーマルストローク用のDrawingAttributesです.
        /// </summary>
        private DrawingAttributes _defaultDrawingAttributes = new DrawingAttributes();

        /// <summary>
        /// The same instance is handed to every dynamic renderer and is cloned for each finished
        /// stroke. After a new instance is assigned, UpdateRendererAttributes must run before live
        /// ink uses it.
        /// </summary>
        public DrawingAttributes DefaultDrawingAttributes {
            get {
                return _defaultDrawingAttributes;
            }
            set {
                _defaultDrawingAttributes = value;
            }
        }
        #endregion


        #region EraserShape

        private StylusShape _eraserShape;



        /// <summary>
        /// Created on first read as an 8 by 8 ellipse. SetEraser replaces it for the Circle and
        /// Stroke modes.
        /// </summary>
        public StylusShape EraserShape {
            get {
                if (_eraserShape == null) {
                    _eraserShape = new EllipseStylusShape(8, 8);
                }
                return _eraserShape;
            }

            set {
                _eraserShape = value;
            }
        }

        /// <summary>
        /// ストロークと消しゴムの判定に使うShapeです。
        /// 基本的にEraserShapeと同じ大きさになるので、変更する必要がないです。
        /// </summary>
        private StylusShape _strokeEraserShape = new EllipseStylusShape(8, 8);

        /// <summary>
        /// Starts as an 80 by 80 ellipse and becomes 100 by 100 once DrawingCanvas_TouchDown sees a
        /// large contact. Nothing here changes it back.
        /// </summary>
        public StylusShape HardwareEraserShape {
            get {
                return _hardwareEraserShape;
            }
        }

        /// <summary>
        /// ストロークと消しゴムの判定に使うShapeです。
        /// 基本的にEraserShapeと同じ大きさになるので、変更する必要がないです。
        /// </summary>
        private StylusShape _hardwareEraserShape = new EllipseStylusShape(80, 80);

        #endregion



        #endregion

        #region イベント

        /// <summary>
        /// Raised through ShowKeyboard, which other types in the assembly call.
        /// </summary>
        public event EventHandler<EventArgs> OnShowKeyboard;


        /// <summary>
        /// EditingModeが変更された時に発生します。
        /// </summary>
        public event EventHandler<EventArgs> EditingModeChanged;
        /// <summary>
        /// InkModeが変更された時に発生します。
        /// </summary>
        public event EventHandler<EventArgs> InkModeChanged;
        /// <summary>
        /// EraserModeが変更された時に発生します。
        /// </summary>
        public event EventHandler<EventArgs> EraserModeChanged;

        /// <summary>
        /// 消去しているときに発生します。
        /// </summary>
        public event EventHandler<ErasingEventArgs> Erasing;

        /// <summary>
        /// 消去作業が完了した時に発生します。
        /// </summary>
        public event EventHandler<ErasedEventArgs> Erased;
        /// <summary>
        /// 選択が完了した時に発生します。
        /// </summary>
        public event EventHandler<SelectionChangedArgs> SelectionChanged;
        #endregion

        #region UseCursor



        /// <summary>
        /// Every set calls RefreshCursor, which hides the cursor while this is false.
        /// </summary>
        public bool UseCursor {
            get {
                return _useCursor;
            }
            set {
                _useCursor = value;
                RefreshCursor();
            }
        }
        #endregion

        #region WindowWidth



        /// <summary>
        /// The size ControlMove uses to centre new images when both values are non-zero; otherwise
        /// it uses the control's actual size.
        /// </summary>
        private double _windowWidth;
        private double _windowHeight;

        public double WindowWidth {
            get {
                return _windowWidth;
            }
            set {
                _windowWidth = value;
            }
        }
        #endregion

        #region WindowHeight

        public double WindowHeight {
            get {
                return _windowHeight;
            }
            set {
                _windowHeight = value;
            }
        }
        #endregion

        #region UseOldTouchMode

        /// <summary>
        /// When true, mouse input is ignored. A stroke object is also created on the down and
        /// extended on each move, instead of being built on the up.
        /// </summary>
        public bool UseOldTouchMode {
            get {
                return _useOldTouchMode;
            }
            set {
                _useOldTouchMode = value;
            }
        }

        /// <summary>
        /// One renderer per slot 0 to 20, keyed by slot and filled in OnApplyTemplate. Palm
        /// handling disables them all; OnDrawingUp and the touch up let them re-enable.
        /// </summary>
        private Dictionary<int, Common.CustomDynamicRenderer> _dynamicRenderers = new Dictionary<int, Common.CustomDynamicRenderer>();

        /// <summary>
        /// ストロークスキャン用のPointのCollection
        /// </summary>
        private Dictionary<int, StylusPointCollection> _collectedPoints = new Dictionary<int, StylusPointCollection>();

        /// <summary>
        /// ストロークスキャニング中のストロークの一時保管用Collection
        /// </summary>
        private Dictionary<int, CustomObjectModel> _oldStrokes = new Dictionary<int, CustomObjectModel>();

        #endregion

        #region ユーザ設定

        /// <summary>
        /// デフォルトフォントファミリ
        /// </summary>
        private string _defaultFontFamily = "Arial";
        /// <summary>
        /// デフォルトフォントサイズ
        /// </summary>
        private int _defaultFontSize = 28;


        private bool _useOldTouchMode;

        private bool _usePressure;

        /// <summary>
        /// Stores the flag and sets IgnorePressure on the current DefaultDrawingAttributes to its
        /// opposite. An instance assigned later keeps its own IgnorePressure.
        /// </summary>
        public bool UsePressure {
            get {
                return _usePressure;
            }
            set {
                _usePressure = value;
                this.DefaultDrawingAttributes.IgnorePressure = !_usePressure;
            }
        }
        /// <summary>
        /// カーソル表示.
        /// </summary>
        private bool _useCursor;

        #endregion
        #region Methods
        #region ctor
        /// <summary>
        /// Hooks the thumbnail tick and sets the two-second delay before anything can start the
        /// timer.
        /// </summary>
        public ExtendedInkCanvas() {
            this._thumbTimer.Tick += new EventHandler(this._thumbTimer_Tick);
            this._thumbTimer.Interval = TimeSpan.FromSeconds(2);
            // Each canvas starts with a page of its own; a binding or style still replaces it.
            SetCurrentValue(NowDataModelProperty, new DataModel());
        }

        static ExtendedInkCanvas() {
            //FrameworkElementにデフォルトスタイルを適用
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ExtendedInkCanvas),
                new FrameworkPropertyMetadata(typeof(ExtendedInkCanvas)));
        }
        #endregion

        /// <summary>
        /// Looks up the template parts and wires the paste buttons and the manipulation canvas. It
        /// then builds a dynamic renderer for each slot, attaches the renderer's visual to the ink
        /// presenter, registers it as a stylus plug-in and adds a matching cursor. A missing
        /// superCursor, button or canvasManip part leaves a null that is dereferenced here. Init
        /// runs last, so the initial mode events fire with the renderers in place.
        /// </summary>
        public override void OnApplyTemplate() {
            _inkInput = (InkPresenter)GetTemplateChild("inkInput");
            _multiSelectBox = (MultiSelectBox)GetTemplateChild("multiSelectBox");
            _groupSelectionArea = (GroupSelectionArea)GetTemplateChild("groupSelectionArea");
            this._superCursor = (SuperCursor)this.GetTemplateChild("superCursor");
            this._superCursor.DataContext = this.SuperCursorModel;

            var pasteButton = (Button)GetTemplateChild("btnPaste");
            var pasteCancelButton = (Button)GetTemplateChild("btnPasteCancel");
            pasteButton.Click += btnPaste_Click;
            pasteCancelButton.Click += btnPasteCancel_Click;
            // Both buttons mark StylusDown handled, so a tap on them does not reach this control's
            // OnStylusDown and start a stroke.
            pasteButton.StylusDown += btnPaste_StylusDown;
            pasteCancelButton.StylusDown += btnPaste_StylusDown;

            var canvasManip = (Canvas)GetTemplateChild("canvasManip");
            canvasManip.ManipulationStarting += new EventHandler<ManipulationStartingEventArgs>(canvasManip_ManipulationStarting);



            // InputCount is 21, so slots 0 to 20 each get a renderer and a cursor. Slot 20 is also
            // the id used for palm erasing.
            for (int i = 0; i < this.InputCount; i++) {
                var dynamicRenderer = new Common.CustomDynamicRenderer(this, i);
                this._dynamicRenderers.Add(i, dynamicRenderer);
                dynamicRenderer.DrawingAttributes = this.DefaultDrawingAttributes;
                this._inkInput.AttachVisuals(dynamicRenderer.RootVisual, dynamicRenderer.DrawingAttributes);
                this.StylusPlugIns.Add(dynamicRenderer);

                this.SuperCursorModel.AddCursor(i);
            }

            Init();

            base.OnApplyTemplate();

        }

        private void canvasManip_ManipulationStarting(object sender, ManipulationStartingEventArgs e) {
            // Making the canvas itself the container gives manipulation positions relative to that
            // canvas.
            e.ManipulationContainer = (FrameworkElement)sender;
        }

        private void Init() {
            // Fires EditingModeChanged and InkModeChanged once with the defaults. The empty change
            // args carry null values, so the selection is not cleared; the touch handlers are then
            // subscribed.
            RaiseEditingModeChanged(new DependencyPropertyChangedEventArgs());
            RaiseInkModeChanged();

            this.TouchDown += new EventHandler<TouchEventArgs>(DrawingCanvas_TouchDown);
            this.TouchMove += new EventHandler<TouchEventArgs>(DrawingCanvas_TouchMove);
            this.TouchUp += new EventHandler<TouchEventArgs>(DrawingCanvas_TouchUp);
        }

        private void DrawingCanvas_TouchMove(object sender, TouchEventArgs e) {
            var p = e.GetTouchPoint(this);
            var width = p.Bounds.Width;
            var height = p.Bounds.Height;

            // While a palm contact is active, each move reports the same start flag to
            // SendPalmErase with the new contact box.
            if (okArea) {
                SendPalmErase("tfDn", (int)p.Position.X, (int)p.Position.Y, (int)width, (int)height);
            }
        }

        private void DrawingCanvas_TouchUp(object sender, TouchEventArgs e) {
            var p = e.GetTouchPoint(this);
            var width = p.Bounds.Width;
            var height = p.Bounds.Height;

            // The release reports the end flag, which lets the renderers re-enable, and ends palm
            // tracking for touch.
            if (okArea) {
                SendPalmErase("tfUp", (int)p.Position.X, (int)p.Position.Y, (int)width, (int)height);
                okArea = false;
            }
        }

        private void DrawingCanvas_TouchDown(object sender, TouchEventArgs e) {
            var p = e.GetTouchPoint(this);
            var width = p.Bounds.Width;
            var height = p.Bounds.Height;

            // This product is the contact area; with limitPalmArea at 770, a 30×30 contact (900)
            // starts palm handling and a 20×20 one (400) does not.
            double palmArea = width * height;

            double limitPalmArea = 770;

            // Only the first large contact starts palm tracking. It enlarges the hardware eraser
            // shape and reports the contact to SendPalmErase.
            if (palmArea >= limitPalmArea && okArea == false) {


                okArea = true;

                _hardwareEraserShape = new EllipseStylusShape(100, 100);

                SendPalmErase("tfDn", (int)p.Position.X, (int)p.Position.Y, (int)width, (int)height);
            }
        }


        /// <summary>
        /// StylusDownのイベントを処理します。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStylusDown(StylusDownEventArgs e) {
            // The cursor is refreshed before any check, so it is updated even when the down is
            // rejected.
            RefreshCursor();
            if (_inkInput.IsEnabled == false) return;
            // While a palm is active the down is marked handled, so it draws nothing and goes no
            // further.
            if (_isPalm) {
                e.Handled = true;
                return;
            }

            base.OnStylusDown(e);


            // Capture keeps the moves and the up coming to this control even after the pen leaves
            // its bounds.
            Stylus.Capture(this);



            var eventPoints = e.GetStylusPoints(this);

            //FitToCurveがtrueだとベジェ曲線でポイントが補完され、Pointデータが3kバイト程度になります。FitToCurveをfalseにすると、600バイトまで減少します。
            DefaultDrawingAttributes.FitToCurve = false;

            // The stylus id is folded into a slot, so each pen or finger keeps its own collection
            // and renderer.
            OnDrawingDown(TranscodingDeviceID(e.StylusDevice.Id), eventPoints);
        }

        /// <summary>
        /// Entry point for touch positions reported from elsewhere, in this control's coordinates.
        /// It takes one point per call and maps slots like the stylus path, but takes no capture
        /// and during a palm simply returns.
        /// </summary>
        public void RelayTouchDown(int id, double locationX, double locationY) {
            RefreshCursor();
            if (_inkInput.IsEnabled == false) return;
            if (_isPalm) {
                return;
            }

            OnDrawingDown(TranscodingDeviceID(id), new StylusPointCollection(new[] { new Point(locationX, locationY) }));
        }

        /// <summary>
        /// マウス左クリック処理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            // The mouse path is switched off entirely in old touch mode.
            if (UseOldTouchMode == true) {
                return;
            }

            if (_inkInput.IsEnabled == false) return;
            base.OnMouseLeftButtonDown(e);
            // Clicks promoted from a stylus carry a StylusDevice and are already handled by the
            // stylus path, so only real mouse presses go on.
            if (e.StylusDevice != null) return;

            Mouse.Capture(this);

            var p = e.GetPosition(this);
            //FitToCurveがtrueだとベジェ曲線でポイントが補完され、Pointデータが3kバイト程度になります。FitToCurveをfalseにすると、600バイトまで減少します。
            DefaultDrawingAttributes.FitToCurve = true;
            // Mouse input always uses slot 0, and unlike the stylus path it smooths strokes with
            // FitToCurve.
            OnDrawingDown(0, new StylusPointCollection(new[] { p }));
        }

        /// <summary>
        /// カーソルを更新
        /// </summary>
        private void RefreshCursor() {
            // Clearing to null lets the control fall back to its inherited cursor; with UseCursor
            // false the cursor is hidden instead.
            this.Cursor = null;

            if (UseCursor == false) {
                this.Cursor = Cursors.None;
            }
        }

        /// <summary>
        /// StylusMoveのイベントを処理します。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStylusMove(StylusEventArgs e) {
            if (_inkInput.IsEnabled == false) return;
            var deviceId = TranscodingDeviceID(e.StylusDevice.Id);
            // Moves of a slot with no open collection are dropped, for example after palm handling
            // has cleared the collections.
            if (_collectedPoints.ContainsKey(deviceId) == false) return;

            // Points are fetched in the description of the collection they join, so the later Add
            // calls accept them.
            var eventPoints = e.GetStylusPoints(this, _collectedPoints[deviceId].Description);
            OnDrawingMove(deviceId, eventPoints);

            base.OnStylusMove(e);
        }

        public void RelayTouchMove(int id, double x, double y) {
            if (_inkInput.IsEnabled == false) return;
            var deviceId = TranscodingDeviceID(id);
            if (_collectedPoints.ContainsKey(deviceId) == false) return;

            // A relayed move adds one point to the slot that its id folds into.
            OnDrawingMove(deviceId, new StylusPointCollection(new[] { new Point(x, y) }));
        }
        /// <summary>
        /// マウスムーブ
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e) {
            if (UseOldTouchMode == true) {
                return;
            }
            if (e.StylusDevice != null) return;
            // Mouse moves count only while slot 0 has an open collection and the left button is
            // held.
            if (_collectedPoints.ContainsKey(0) == false) return;

            //ボタンを押したまま移動している時だけ描く処理をする
            if (e.LeftButton == MouseButtonState.Released) return;

            var p = e.GetPosition(this);
            var eventPoints = new StylusPointCollection(new[] { p });
            OnDrawingMove(0, eventPoints);

            base.OnMouseMove(e);
        }

        /// <summary>
        /// StylusUpのイベントを処理します。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStylusUp(StylusEventArgs e) {
            var deviceId = TranscodingDeviceID(e.StylusDevice.Id);
            // The slot's cursor is updated before the enabled check, so it changes on every lift.
            SuperCursorModel.Update(deviceId);

            if (_inkInput.IsEnabled == false) return;

            // A palm session ends on any stylus up. Erased is raised for slot 20, the erase is
            // closed on the DataModel, a thumbnail is scheduled and the capture is released.
            if (_isPalm) {
                if (Erased != null) {
                    Erased(this, new ErasedEventArgs(InputCount - 1));
                }
                NowDataModel.EraseEnd();
                this.CreateThumbRender();
                Stylus.Capture(null);
            }
            _isPalm = false;

            if (_collectedPoints.ContainsKey(deviceId) == false) {
                // Nothing was collected, as in None mode, yet the down captured the stylus.
                Stylus.Capture(null);
                return;
            }
            var eventPoints = e.GetStylusPoints(this, _collectedPoints[deviceId].Description);

            // The up's own points are appended before finishing, so the final segment becomes part
            // of the gesture.
            OnDrawingMove(deviceId, eventPoints);
            OnDrawingUp(deviceId);

            Stylus.Capture(null);

            base.OnStylusUp(e);
        }

        /// <summary>
        /// Ends a relayed touch the same way OnStylusUp ends a stylus, except that it adds no final
        /// point and releases no capture.
        /// </summary>
        public void RelayTouchUp(int id) {
            var deviceId = TranscodingDeviceID(id);
            SuperCursorModel.Update(deviceId);
            if (_inkInput.IsEnabled == false) return;

            if (_isPalm) {
                if (Erased != null) {
                    Erased(this, new ErasedEventArgs(InputCount - 1));
                }
                NowDataModel.EraseEnd();
                this.CreateThumbRender();
            }
            _isPalm = false;

            if (_collectedPoints.ContainsKey(deviceId) == false) return;

            OnDrawingUp(deviceId);
        }

        /// <summary>
        /// マウス左ボタンアップ
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {

            // The cursor for slot 0 is updated even when the mouse path is switched off.
            SuperCursorModel.Update(0);

            if (UseOldTouchMode == true) {
                return;
            }
            if (_inkInput.IsEnabled == false) return;
            if (e.StylusDevice != null) return;
            if (_collectedPoints.ContainsKey(0) == false) return;

            var p = e.GetPosition(this);
            var eventPoints = new StylusPointCollection(new[] { p });

            OnDrawingMove(0, eventPoints);
            OnDrawingUp(0);

            Mouse.Capture(null);

            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// ストロークスキャンが必要な場合はtrueを返します。
        /// </summary>
        private bool _usePointCollection {
            // Only None mode skips point collection; every other mode, Erase included, collects
            // points.
            get {
                if (SelectedEditingMode == EditingMode.None) {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Opens the point collection for a slot and sets up the current mode's feedback. A second
        /// down on a slot that already has a collection is ignored, so the first gesture keeps the
        /// slot until its up.
        /// </summary>
        private void OnDrawingDown(int deviceId, StylusPointCollection eventPoints) {
            if (_isPalm) {
                return;
            }

            //選択ツールで描きはじめは必ずスキャンニング開始
            if (_usePointCollection == false) return;

            if (_collectedPoints.ContainsKey(deviceId)) return;
            // The collection takes the description of the first points, and later batches are
            // fetched in that description.
            _collectedPoints.Add(deviceId, new StylusPointCollection(eventPoints.Description));
            _collectedPoints[deviceId].Add(eventPoints);

            // In old touch mode the stroke object is added to the page at once with smoothing on.
            // Its model is kept per slot so moves can extend it.
            if (UseOldTouchMode == true) {
                DrawingAttributes drawingAttribute = DefaultDrawingAttributes.Clone();
                drawingAttribute.FitToCurve = true;
                Stroke stroke = new Stroke(eventPoints, drawingAttribute);
                StrokeCollection strokes = new StrokeCollection();
                strokes.Add(stroke);
                var model = AddObject(strokes);
                _oldStrokes.Add(deviceId, model);
            }



            // Drag modes start from an empty selection and a zero-size rubber band that is shown
            // at once.
            if (SelectedEditingMode == EditingMode.Select || SelectedEditingMode == EditingMode.SelectCapture || SelectedEditingMode == EditingMode.Text) {
                SelectionClear();

                //マルチセレクトBOX初期化
                _multiSelectBox.Width = 0;
                _multiSelectBox.Height = 0;

                if (SelectedEditingMode == EditingMode.SelectCapture) {
                    _multiSelectBox.Visibility = Visibility.Visible;
                } else {
                    _multiSelectBox.Visibility = System.Windows.Visibility.Visible;
                }



                // The slot's cursor follows the last point of the batch.
                SuperCursorModel.Update(deviceId, eventPoints.LastOrDefault().ToPoint());


            }

            // Only the slot that owns the eraser shows its cursor; other slots in Erase mode keep
            // theirs hidden.
            if (SelectedEditingMode == EditingMode.Erase) {
                if (this.IsErasing(deviceId)) {
                    SuperCursorModel.Update(deviceId, eventPoints.LastOrDefault().ToPoint(), System.Windows.Visibility.Visible);
                } else {
                    SuperCursorModel.Update(deviceId, eventPoints.LastOrDefault().ToPoint(), System.Windows.Visibility.Collapsed);
                }

            }

        }
        /// <summary>
        /// Appends a batch of points to the slot's collection and updates the live feedback. In
        /// Erase mode only the slot that owns the eraser raises Erasing with the new batch; the
        /// other slots just collect.
        /// </summary>
        private void OnDrawingMove(int deviceId, StylusPointCollection eventPoints) {
            if (_usePointCollection == false) return;

            if (_collectedPoints.ContainsKey(deviceId) == false) return;

            if (SelectedEditingMode == EditingMode.Erase) {
                if (this.IsErasing(deviceId)) {
                    OnDrawingErase(deviceId, eventPoints);
                    _collectedPoints[deviceId].Add(eventPoints);
                    SuperCursorModel.Update(deviceId, eventPoints.LastOrDefault().ToPoint(), System.Windows.Visibility.Visible);
                } else {
                    _collectedPoints[deviceId].Add(eventPoints);
                    SuperCursorModel.Update(deviceId, eventPoints.LastOrDefault().ToPoint(), System.Windows.Visibility.Collapsed);
                }
            } else {
                _collectedPoints[deviceId].Add(eventPoints);

                SuperCursorModel.Update(deviceId, eventPoints.LastOrDefault().ToPoint());

            }

            //ストローク生成中ストロークの再描画
            if (UseOldTouchMode == true) {
                // The new batch is added to the model created on the down; that entry exists
                // whenever the down ran in old touch mode.
                var oldStroke = _oldStrokes[deviceId];
                Stroke stroke = new Stroke(eventPoints);
                oldStroke.AddTransformStroke(stroke);
            }

            //選択ツールドラッグ時の選択範囲レンダリング
            if (SelectedEditingMode == EditingMode.Select || SelectedEditingMode == EditingMode.SelectCapture || SelectedEditingMode == EditingMode.Text) {
                // The rubber band spans from the slot's first point to the first point of this
                // batch. Example: a start of (100,100) and a batch at (40,160) give deltaX -60 and
                // deltaY 60. The second branch then sets left 40, top 100, width 60 and height 60.
                // Zero deltas fall into the first branch and give a zero-size box.
                var posA = _collectedPoints[deviceId][0].ToPoint();

                var endX = eventPoints[0].X;//最終
                var endY = eventPoints[0].Y;//最終

                var deltaX = eventPoints[0].X - posA.X;
                var deltaY = eventPoints[0].Y - posA.Y;

                double left = 0d;
                double top = 0d;
                double width = 0d;
                double height = 0d;

                if (deltaX >= 0 && deltaY >= 0) {
                    left = posA.X;
                    top = posA.Y;
                    width = deltaX;
                    height = deltaY;
                } else if (deltaX <= 0 && deltaY >= 0) {
                    left = endX;
                    top = posA.Y;
                    width = posA.X - endX;
                    height = endY - posA.Y;

                } else if (deltaX <= 0 && deltaY <= 0) {
                    left = endX;
                    top = endY;
                    width = posA.X - endX;
                    height = posA.Y - endY;
                } else if (deltaX >= 0 && deltaY <= 0) {
                    left = posA.X;
                    top = endY;
                    width = deltaX;
                    height = posA.Y - endY;
                }

                Canvas.SetLeft(_multiSelectBox, left);
                Canvas.SetTop(_multiSelectBox, top);
                _multiSelectBox.Width = width;
                _multiSelectBox.Height = height;
            }
        }



        /// <summary>
        /// Asks each renderer to decide again whether it is enabled after palm handling turned them
        /// off. An exception from one renderer is swallowed so the loop still reaches the rest.
        /// </summary>
        private void RefreshRendererEnable() {
            foreach (var renderer in this._dynamicRenderers.Values) {
                try {
                    renderer.RefreshEnable();
                } catch {
                    //とりあえず例外握りつぶし（強制落ちするより良い）.
                }
            }
        }

        private void OnDrawingUp(int deviceId) {
            // Renderers are refreshed before the None check, so every lift undoes palm disabling.
            RefreshRendererEnable();

            //選択ツールで描きはじめは必ずスキャンニング開始
            if (_usePointCollection == false) return;

            if (_collectedPoints.ContainsKey(deviceId) == false) return;

            if (SelectedEditingMode == EditingMode.Ink) {
                if (UseOldTouchMode == false) {
                    // The stroke takes every collected point and a clone of the attributes, so
                    // later changes to DefaultDrawingAttributes do not alter finished ink. In old
                    // touch mode the stroke already exists from the down.
                    Stroke stroke = new Stroke(_collectedPoints[deviceId], DefaultDrawingAttributes.Clone());
                    StrokeCollection strokes = new StrokeCollection();
                    strokes.Add(stroke);
                    AddObject(strokes);
                }

            } else if (SelectedEditingMode == EditingMode.Erase) {
                // Erased is raised for every slot that lifts in Erase mode, but only the owner
                // releases erasingId below.
                if (Erased != null) {
                    Erased(this, new ErasedEventArgs(deviceId));
                }


                if (this.IsErasing(deviceId)) {
                    erasingId = -1;

                }
                NowDataModel.EraseEnd();
                //消しゴム入力終了時の弱点、時間経過でサムネイル画像を再描画する。
                this.CreateThumbRender();
            } else if (SelectedEditingMode == EditingMode.Select) {
                //ドラッグ終了時
                if (_multiSelectBox.Visibility == System.Windows.Visibility.Visible) {
                    // A drag smaller than 3 in both width and height counts as a tap. A 2 by 1 box
                    // selects at its top-left point, while a 2 by 10 box becomes a rectangle
                    // selection.
                    NowDataModel.RaiseSelectionClear(new EventArgs());
                    Rect rect = new Rect(Canvas.GetLeft(_multiSelectBox), Canvas.GetTop(_multiSelectBox), _multiSelectBox.Width, _multiSelectBox.Height);

                    if (rect.Width < 3 && rect.Height < 3) {
                        var args = new SelectionEventArgs(new Point(rect.Left, rect.Top));
                        NowDataModel.RaiseSelectionComplete(args);
                        this.RaiseSelectionChanged();
                    } else {
                        var args = new MultiSelectionEventArgs(rect);
                        NowDataModel.RaiseMultiSelectionComplete(args);
                        this.RaiseSelectionChanged();
                    }
                }
            } else if (SelectedEditingMode == EditingMode.SelectCapture) {
                //範囲指定モード

                _multiSelectBox.Visibility = System.Windows.Visibility.Collapsed;
                NowDataModel.RaiseSelectionClear(new EventArgs());

                // The box is hidden and the layout updated before rendering, so the captured image
                // does not contain the rubber band.
                this.UpdateLayout();

                var rect = new Rect(Canvas.GetLeft(_multiSelectBox), Canvas.GetTop(_multiSelectBox), _multiSelectBox.Width, _multiSelectBox.Height);



                // The full-size render at 96 DPI is cropped to the box, with the box coordinates
                // truncated to whole pixels.
                CroppedBitmap cb = new CroppedBitmap(CreateRender(), new System.Windows.Int32Rect((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height));
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(cb));

                using (MemoryStream png = new MemoryStream()) {
                    encoder.Save(png);
                    png.Position = 0;
                    // Shrinking Capacity to Length makes GetBuffer return an array that holds
                    // exactly the PNG bytes.
                    png.Capacity = (int)png.Length;
                    var buf = png.GetBuffer();
                    // AddObject centres the image, so X and Y are set afterwards to put the
                    // capture back where it was cut; the new object then becomes the only
                    // selection.
                    var model = AddObject(buf, 100);

                    model.X = rect.Left;
                    model.Y = rect.Top;

                    NowDataModel.SelectionInfo.SetSelection(new[] { model });


                }

                // Switching to Select raises EditingModeChanged through the property callback.
                SelectedEditingMode = EditingMode.Select;

            } else if (SelectedEditingMode == EditingMode.Text) {
                Rect rect = new Rect(Canvas.GetLeft(_multiSelectBox), Canvas.GetTop(_multiSelectBox), _multiSelectBox.Width, _multiSelectBox.Height);
                // The dragged box becomes a text object; AddObject switches the mode to Select and
                // selects the new object.
                AddObject(rect);
            }

            // Every mode that reaches this point frees the slot, so the slot can start a new
            // gesture.
            _collectedPoints.Remove(deviceId);
            if (UseOldTouchMode == true) {
                _oldStrokes.Remove(deviceId);
            }

            //ドラッグ終了時にマルチセレクトボックス非表示
            _multiSelectBox.Visibility = Visibility.Collapsed;



            // The slot's cursor is updated without a position once the gesture is over.
            SuperCursorModel.Update(deviceId);
        }

        /// <summary>
        /// 消しゴムの処理。消しゴムのタッチムーブ時に発生する独自のイベント。
        /// </summary>
        private void OnDrawingErase(int deviceId, StylusPointCollection points) {
            // No strokes are removed here; the event only carries the slot and the new points.
            if (Erasing != null) {
                Erasing(this, new ErasingEventArgs(deviceId, points));
            }
        }

        private void RaiseEditingModeChanged(DependencyPropertyChangedEventArgs e) {

            // SelectedEditingModeSafe mirrors the mode on every change, including the initial call
            // from Init.
            SelectedEditingModeSafe = SelectedEditingMode;

            if (e.OldValue != null && e.NewValue != null) {
                var oldValue = (EditingMode)e.OldValue;
                var value = (EditingMode)e.NewValue;

                // Leaving Select for another mode clears the selection; moving between other modes
                // keeps it.
                if (oldValue == EditingMode.Select && value != EditingMode.Select) {
                    this.SelectionClear();
                }
            }

            if (EditingModeChanged != null) {
                EditingModeChanged(this, new EventArgs());
            }
        }

        public void SelectionClear() {
            // Tells the page to clear, empties the selection and notifies listeners with the
            // now-empty list.
            NowDataModel.RaiseSelectionClear(new EventArgs());
            NowDataModel.SelectionInfo.SetSelection(new CustomObjectModel[] { });
            this.RaiseSelectionChanged();
        }

        #region オブジェクトを追加する

        private void RaiseInkModeChanged() {
            if (InkModeChanged != null) {
                InkModeChanged(this, new EventArgs());
            }
        }

        private void RaiseEraserModeChanged() {
            if (EraserModeChanged != null) {
                EraserModeChanged(this, new EventArgs());
            }
        }

        private void RaiseSelectionChanged() {
            if (SelectionChanged != null) {
                // Listeners receive the page's current list of selected models.
                SelectionChanged(this, new SelectionChangedArgs(NowDataModel.SelectionInfo.SelectedModels));
            }
        }

        internal void RemoveObjectCollectionsOnly(object obj, bool isThumbUpdateSkip = false) {
            // Removes the model straight from the page's ObjectModels list without going through
            // DataModel.Remove; an object not in the list is ignored.
            if (NowDataModel.ObjectModels.Contains(obj)) {
                NowDataModel.ObjectModels.Remove((CustomObjectModel)obj);
                if (isThumbUpdateSkip == false) {
                    this.CreateThumbRender();
                }
            }
        }

        internal void RemoveObjectSkipCommand(object obj) {
            if (NowDataModel.ObjectModels.Contains(obj)) {
                // Goes through DataModel.Remove with the flag set to true, and does not schedule a
                // thumbnail.
                NowDataModel.Remove(new[] { (CustomObjectModel)obj }, true);
            }
        }

        /// <summary>
        /// オブジェクトを削除します。
        /// </summary>
        /// <param name="obj">削除するオブジェクト</param>
        public void RemoveObject(object obj, bool isThumbUpdateSkip = false) {
            //Removeコマンド呼び出し
            if (NowDataModel.ObjectModels.Contains(obj)) {
                // Like RemoveObjectSkipCommand this goes through DataModel.Remove, but it passes
                // false and schedules a thumbnail unless told to skip.
                NowDataModel.Remove(new[] { (CustomObjectModel)obj }, false);
                if (isThumbUpdateSkip == false) {
                    this.CreateThumbRender();
                }
            }
        }

        /// <summary>
        /// 選択しているオブジェクトを削除します。
        /// </summary>
        public void RemoveSelectedObject() {
            if (NowDataModel.SelectionInfo != null) {
                // Deletion runs through the selection's delete command, so it is handled there
                // rather than here.
                NowDataModel.SelectionInfo.CmdDelete.Execute(null);
            }
        }

        /// <summary>
        /// パスから背景画像を設定します。
        /// </summary>
        /// <param name="path"></param>
        public void SetBackground2(string path) {

            // The whole file is read into memory and handed to the byte overload.
            using (var fs = File.OpenRead(path)) {
                byte[] buf = new byte[fs.Length];
                fs.Read(buf, 0, (int)fs.Length);
                this.SetBackground2(buf);
            }
        }

        /// <summary>
        /// 生のバイナリ画像から背景画像を設定します。
        /// </summary>
        /// <param name="buffer"></param>
        public void SetBackground2(byte[] buffer) {
            // The stream wraps the array without copying it, is writable and exposes the array
            // through GetBuffer. The page keeps this stream as its background.
            MemoryStream ms = new MemoryStream(buffer, 0, buffer.Length, true, true);
            NowDataModel.BackgroundBuffer = ms;
        }

        /// <summary>
        /// オブジェクトを追加します。
        /// </summary>
        /// <param name="filePath">pngのパス。アルファチャンネル対応。</param>
        public void AddObject(string filePath, double percent = 100) {
            // Follows the same fit, scale, centre and thumbnail steps as the byte overload, but
            // returns nothing.
            CustomObjectModel model = new CustomObjectModel(NowDataModel, filePath);
            NowDataModel.AddObject(model, false);

            // The image is fitted into the control first; percent is applied only if that fit or
            // the second call changed something.
            bool resize1 = this.ImageResize(model, 100);
            bool resize2 = this.ImageResize(model, 100);

            if (resize1 || resize2) {
                this.ImageResize(model, percent);
            }



            this.ControlMove(model, MoveInfo.Center);

            this.CreateThumbRender();
        }

        /// <summary>
        /// オブジェクトを追加します。
        /// </summary>
        /// <param name="buffer">pngのバイナリ。アルファチャンネル対応。</param>
        public CustomObjectModel AddObject(byte[] buffer, double percent = 100, bool forceResize = false) {
            // Adds an image object, fits it into the control, applies percent, centres it and
            // schedules a thumbnail. Example: a 2000 by 1000 image in an 800 by 600 control with
            // percent 50 is fitted to 800 by 400 and then halved to 400 by 200. A 300 by 200 image
            // needs no fit, so it keeps its size unless forceResize is set.
            CustomObjectModel model = new CustomObjectModel(NowDataModel, buffer);
            NowDataModel.AddObject(model, false);

            bool resize1 = this.ImageResize(model, 100);
            bool resize2 = this.ImageResize(model, 100);

            if (resize1 || resize2 || forceResize) {
                this.ImageResize(model, percent);
            }

            this.ControlMove(model, MoveInfo.Center);

            this.CreateThumbRender();
            return model;
        }

        private void ControlMove(CustomObjectModel model, MoveInfo moveInfo = MoveInfo.Center) {
            var actualWidth = this.ActualWidth;
            var actualHeight = this.ActualHeight;

            // Example: with WindowWidth 1000 and WindowHeight 800, a 200 by 100 model lands at X
            // 400 and Y 350.
            var resizeOk = WindowWidth != 0 && WindowHeight != 0;

            var width = resizeOk ? WindowWidth : actualWidth;
            var height = resizeOk ? WindowHeight : actualHeight;

            if (MoveInfo.Center == moveInfo) {
                model.X = width / 2 - model.Width / 2;
                model.Y = height / 2 - model.Height / 2;
            }
        }

        /// <summary>
        /// Returns true when it shrank the model to fit or applied a percent other than 100.
        /// </summary>
        private bool ImageResize(CustomObjectModel model, double percent = 100) {
            var resize = false;

            if (model.Width > this.ActualWidth ||
                model.Height > this.ActualHeight) {
                // The side that overflows more, for the control's size, is scaled to the control
                // and the other kept in proportion: 2000×1000 in an 800×600 control becomes 800×400.
                if (model.Width / this.ActualWidth > model.Height / this.ActualHeight) {
                    var oldWidth = model.Width;
                    model.Width = this.ActualWidth;
                    model.Height = model.Height * (this.ActualWidth / oldWidth);
                } else {
                    var oldHeight = model.Height;
                    model.Height = this.ActualHeight;
                    model.Width = model.Width * (this.ActualHeight / oldHeight);
                }
                resize = true;
            }

            // Percent scales both sides after fitting: 50 halves them and 100 leaves them as they
            // are.
            model.Width = model.Width * (percent / 100);
            model.Height = model.Height * (percent / 100);

            if (percent != 100) {
                resize = true;
            }

            return resize;
        }

        /// <summary>
        /// ストロークコレクションからオブジェクトを追加します。
        /// </summary>
        /// <param name="strokes"></param>
        public CustomObjectModel AddObject(StrokeCollection strokes) {
            // Wraps the strokes in one object, adds it and schedules a thumbnail. The model is
            // returned so that old touch mode can keep extending it.
            CustomObjectModel model = new CustomObjectModel(NowDataModel, strokes);
            NowDataModel.AddObject(model, false);
            this.CreateThumbRender();
            return model;
        }

        /// <summary>
        /// オブジェクトを追加します。
        /// </summary>
        /// <param name="rect"></param>
        public void AddObject(Rect rect) {

            // Switching to Select first raises EditingModeChanged. The new text object then takes
            // the default font and becomes the only selection.
            this.SelectedEditingMode = EditingMode.Select;
            CustomObjectModel model = new CustomObjectModel(NowDataModel, rect);
            NowDataModel.AddObject(model, false);
            model.FontFamily = DefaultFontFamily;
            model.FontSize = DefaultFontSize;

            NowDataModel.RaiseSelectionClear(new EventArgs());
            NowDataModel.SelectionInfo.SetSelection(new[] { model });
            this.RaiseSelectionChanged();
        }

        #endregion


        #region CanvasControing

        /// <summary>
        /// 全オブジェクトをクリアします。
        /// </summary>
        public void ClearObject() {
            // The command stack is reset before the models are disposed and the list emptied; a
            // thumbnail is scheduled afterwards.
            NowDataModel.ResetCommandStack();
            foreach (CustomObjectModel model in NowDataModel.ObjectModels) {
                model.Dispose();
            }

            NowDataModel.ObjectModels.Clear();

            this.CreateThumbRender();

        }

        /// <summary>
        /// 消しゴムの形状をサイズと共に設定します。
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="eraserSize"></param>
        public void SetEraser(EraserMode mode, double eraserSize) {
            // Circle gets a new ellipse of the given size and Stroke gets the shared 8 by 8 shape.
            // Area leaves the shape as it is, and every mode is stored and announced.
            if (mode == EraserMode.Circle) {
                EraserShape = new EllipseStylusShape(eraserSize, eraserSize);
            } else if (mode == EraserMode.Stroke) {
                EraserShape = _strokeEraserShape;
            }
            SelectedEraserMode = mode;
        }

        public RenderTargetBitmap CreateRender() {
            // Layout is brought up to date first, so ActualWidth and ActualHeight match what is
            // rendered. The bitmap has one pixel per unit at 96 DPI.
            this.UpdateLayout();
            RenderTargetBitmap bmap = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96, 96, PixelFormats.Default);
            bmap.Render(this);
            return bmap;
        }

        /// <summary>
        /// パームリジェクション。
        /// </summary>
        /// <param name="flag">
        /// PC補正タッチイベント
        /// （ttTrangst を受け取る）               
        /// tfDn	= 入力開始
        /// tfDtch	= 入力遷移
        /// tfUp	= 入力終了
        /// tfMvx	= 入力移動
        /// tfMvy	= 入力移動
        /// tfMvz	= 入力移動
        /// tfMvr	= 入力移動
        /// </param>
        /// <param name="x">Ｘ座標（旧 rxpos、整数値）</param>
        /// <param name="y">Ｙ座標（旧 rypos、整数値）</param>
        /// <param name="width">Ｘ幅（＝接触面積を兼ねる、旧 vcnt、整数値）</param>
        /// <param name="height">Ｙ幅（＝接触面積を兼ねる、旧 vcnt、整数値）</param>
        public void SendPalmErase(string flag, int x, int y, int width, int height) {
            // Ignored while any slot owns the eraser, so a pen that is erasing is not interrupted
            // by palm reports.
            if (erasingId >= 0) {
                return;
            }

            if (UsePalmErase == false) return;

            // The end flag only lets the renderers re-enable; it leaves _isPalm for the next
            // stylus or relayed up to clear.
            if (flag == "tfUp") {
                this.RefreshRendererEnable();
                return;
            }


            // Example: a 150 by 150 report gives 22500, which is below 40000, and starts palm mode
            // unless two or more slots are collecting. A 250 by 250 report gives 62500 and can
            // only continue a palm that is already active.
            var area = width * height;
            var borderArea = 40000;
            if (area < borderArea) {
                //字を書いている最中に手のひらが来るパターン
                //直前まで書いていたストロークがあれば、それをやめさせる。
                if (_collectedPoints.Count > 1) {
                    return;
                }


                foreach (var renderer in this._dynamicRenderers.Values) {
                    try {
                        renderer.Enabled = false;
                    } catch {
                        //とりあえず例外握りつぶし（強制落ちするより良い）.
                    }
                }

                // Clearing every collection drops strokes in progress, so their later moves and
                // ups find nothing and add nothing.
                _collectedPoints.Clear();


                _isPalm = true;
            }

            if (_isPalm) {
                // Palm erasing reports as slot 20, with the contact position as a single point.
                OnDrawingErase(InputCount - 1, new StylusPointCollection(new[] { new Point(x, y) }));
            }
        }

        #endregion

        public void Copy() {
            // Does nothing when the selection is empty, so ClonedData keeps any earlier copies.
            if (NowDataModel.SelectionInfo.SelectedModels.Count > 0) {

                this.ClonedData = (from p in NowDataModel.SelectionInfo.SelectedModels
                                   select p.Serialize()).ToList();
            }
        }

        public void Cut() {
            if (NowDataModel.SelectionInfo.SelectedModels.Count > 0) {

                ClonedData = (from p in NowDataModel.SelectionInfo.SelectedModels
                              select p.Serialize()).ToList();
                // The models are serialized before the delete command runs, so the copies outlive
                // the deletion.
                NowDataModel.SelectionInfo.CmdDelete.Execute(null);
            }
        }


        public void Paste() {
            // Each stream is deserialized back into a model, handed to PasteComplete and disposed.
            // ClonedData is cleared afterwards in every case, also when there was nothing to
            // paste.
            if (ClonedData != null) {
                foreach (var p in ClonedData) {
                    BinaryFormatter b = new BinaryFormatter();
                    var deserializedModel = (CustomObjectModel)b.Deserialize(p);

                    NowDataModel.PasteComplete(deserializedModel);

                    p.Dispose();
                    p.Close();
                }

                this.CreateThumbRender();

            }

            PasteCancel();
        }


        public void PasteCancel() {
            ClonedData = null;
        }

        private void btnPasteCancel_Click(object sender, RoutedEventArgs e) {
            PasteCancel();
        }

        private void btnPaste_Click(object sender, RoutedEventArgs e) {
            Paste();
        }

        private void btnPaste_StylusDown(object sender, StylusDownEventArgs e) {
            // Keeps the stylus press on a paste button from starting a stroke on the canvas.
            e.Handled = true;
        }



        public void CreateThumbRenderDelay() {
            // Renders at once only when a render is pending, turning a scheduled thumbnail into an
            // immediate one; otherwise it does nothing.
            if (this._thumbTimer.IsEnabled) {
                this.CreateThumbRender(true);
            }
        }

        public void CreateThumbRender(bool isImmediately = false, bool isInit = false) {
            // Every call stops the timer first, so repeated calls within two seconds produce a
            // single render. Immediate mode renders now and leaves nothing pending.
            this._thumbTimer.Stop();
            if (isImmediately) {
                this.ThumbRenderReal(isInit);
            } else {
                this._thumbTimer.Start();
            }
        }

        private void _thumbTimer_Tick(object sender, EventArgs e) {
            this._thumbTimer.Stop();
            // The tick stops the timer and queues the render at SystemIdle, so it waits for other
            // dispatcher work.
            this.Dispatcher.BeginInvoke(new Action(() => {
                this.ThumbRenderReal();
            }), System.Windows.Threading.DispatcherPriority.SystemIdle);
        }

        private void ThumbRenderReal(bool isInit = false) {
            // With transparent mode on, nothing is rendered and the isInit collection is skipped
            // as well.
            if (this.IsTransparentMode == true) {
                return;
            }
            this.UpdateLayout();

            // The bitmap is a tenth of the control in pixels and uses 10 DPI, so WPF draws the
            // control scaled down into it. An 800 by 600 control gives an 80 by 60 thumbnail.
            var width = this.ActualWidth / 10;
            var height = this.ActualHeight / 10;

            RenderTargetBitmap bmap = new RenderTargetBitmap((int)width, (int)height, 10, 10, PixelFormats.Default);

            bmap.Render(this);
            NowDataModel.UpdateThumb(bmap);

            if (isInit) {
                // On init, a full collection that also waits for finalizers is forced after
                // rendering.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        public void UpdateRendererAttributes() {
            foreach (var renderer in this._dynamicRenderers.Values) {
                // Detaching and attaching again is what gives the ink presenter the new attributes
                // for each renderer's visual.
                renderer.DrawingAttributes = DefaultDrawingAttributes;
                _inkInput.DetachVisuals(renderer.RootVisual);
                _inkInput.AttachVisuals(renderer.RootVisual, DefaultDrawingAttributes);
            }
        }

        public void Undo() {
            // The selection is cleared and listeners notified before the page undoes.
            this.SelectionClear();
            NowDataModel.Undo();
        }


        public void Redo() {
            // As with Undo, the selection is cleared before the page redoes.
            this.SelectionClear();
            NowDataModel.Redo();
        }

        /// <summary>
        /// Lets other types in the assembly ask listeners to show a keyboard; nothing happens when
        /// no one subscribed.
        /// </summary>
        internal void ShowKeyboard() {
            if (OnShowKeyboard != null) {
                this.OnShowKeyboard(this, new EventArgs());
            }
        }


        /// <summary>
        /// Only Center exists, and it is the one placement ControlMove handles.
        /// </summary>
        private enum MoveInfo {
            Center
        }

        #endregion
    }
}
