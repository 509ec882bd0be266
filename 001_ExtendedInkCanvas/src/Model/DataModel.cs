/*
 * Holds one page of an ink board: its ordered list of objects, its background (a colour string, an
 * image path or raw image bytes), a thumbnail and an undo stack. Edits made through Remove,
 * AddObject and PasteComplete push commands onto the stack. Eraser and transform gestures are
 * gathered over many calls and pushed as one command by EraseEnd or MeasureEnd. Selection
 * callbacks raise the matching event and then refresh SelectionInfo. Custom serialization writes
 * the key, objects, background, a PNG of the thumbnail and any background bytes. Each deserialized
 * page sits in a static map by Key until DeserializeComplete clears that map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ExtendedInkCanvas.Args;
using ExtendedInkCanvas.UndoRedo;

namespace ExtendedInkCanvas.Model {
    /// <summary>
    /// Because the class also implements ISerializable, the formatter writes through GetObjectData
    /// and reads through the (SerializationInfo, StreamingContext) constructor. Anything not added
    /// there, such as the command stack and the pending erase and transform collections, is not
    /// persisted.
    /// </summary>
    [Serializable]
    public class DataModel : ModelBase, ISerializable, IDisposable {
        private SelectionInfoModel _selectionInfo;
        private MemoryStream _backgroundBuffer = null;
        private BitmapSource _BackgroundSource = null;
        private BitmapSource _thumbSource;
        private WriteableBitmap _thumbBitmap;

        #region プロパティ

        /// <summary>
        /// The setter raises a change notification, so ResetCommandStack assigns through this
        /// property rather than the field.
        /// </summary>
        public CommandStack CommandStack {
            get { return _commandStack; }
            set {
                _commandStack = value;
                OnPropertyChanged("CommandStack");
            }
        }

        private CommandStack _commandStack = new CommandStack();

        /// <summary>
        /// 編集中オブジェクトリスト
        /// </summary>
        public ObservableCollection<CustomObjectModel> ObjectModels {
            get { return _objectModels; }
            set {
                _objectModels = value;
                OnPropertyChanged("ObjectModels");
            }
        }

        /// <summary>
        /// Eraser gesture state: for each model hit, its strokes as they were at the first hit.
        /// Filled by EraseHit and handed to the undo command by EraseEnd.
        /// </summary>
        private Dictionary<CustomObjectModel, StrokeCollection> _collectedEraseOriginStrokes
    = new Dictionary<CustomObjectModel, StrokeCollection>();

        /// <summary>
        /// Models touched during the current eraser gesture, each listed once. EraseEnd reads their
        /// current strokes as the after-state.
        /// </summary>
        private List<CustomObjectModel> _collectedEraseStrokes
            = new List<CustomObjectModel>();

        /// <summary>
        /// Transform gesture state: for each model, its position, size and angle captured on the
        /// first MeasureChanged call of the gesture.
        /// </summary>
        private Dictionary<CustomObjectModel, MeasureInfo> _collectedOriginMeasureInfo
    = new Dictionary<CustomObjectModel, MeasureInfo>();

        /// <summary>
        /// Models changed during the current transform gesture, each listed once. MeasureEnd reads
        /// their values at that point as the after-state.
        /// </summary>
        private List<CustomObjectModel> _collectedMeasureInfo
            = new List<CustomObjectModel>();

        /// <summary>
        /// Created on first read and bound to this page, so callers never get null unless null was
        /// assigned explicitly.
        /// </summary>
        public SelectionInfoModel SelectionInfo {
            get {
                if (_selectionInfo == null)
                {
                    _selectionInfo = new SelectionInfoModel(this);
                }
                return _selectionInfo;
            }
            set {
                _selectionInfo = value;
                OnPropertyChanged("SelectionInfo");
            }
        }

        /// <summary>
        /// データモデル自体のキー
        /// </summary>
        public long Key {
            get { return _key; }
            set {
                _key = value;
                OnPropertyChanged("Key");
            }
        }

        private ObservableCollection<CustomObjectModel> _objectModels = new ObservableCollection<CustomObjectModel>();
        private long _key = -1;
        /// <summary>
        /// A value containing '#' is read by ThumbSource as a colour string; any other value is
        /// treated as an image URI.
        /// </summary>
        private string _background = @"pack://application:,,,/SmartBoard;component/Images/imgBackground1.jpg";

        /// <summary>
        /// 背景PATH
        /// </summary>
        public string Background {
            get { return _background; }
            set {
                if (_background != value)
                {
                    _background = value;
                    OnPropertyChanged("Background");
                }
            }
        }
        /// <summary>
        /// Setting this closes and disposes the previous stream first. It then decodes the new one
        /// with CacheOption.None, which reads from the stream on demand, so the stream is kept in
        /// this field for as long as BackgroundSource uses it. Assigning null clears
        /// BackgroundSource as well.
        /// </summary>
        public MemoryStream BackgroundBuffer {
            get { return _backgroundBuffer; }
            set {
                if (_backgroundBuffer != null)
                {
                    _backgroundBuffer.Close();
                    _backgroundBuffer.Dispose();
                    _backgroundBuffer = null;
                }
                _backgroundBuffer = value;

                OnPropertyChanged("BackgroundBuffer");

                if (value != null)
                {
                    var img = new BitmapImage();
                    img.BeginInit();
                    img.CacheOption = BitmapCacheOption.None;
                    img.StreamSource = _backgroundBuffer;
                    img.EndInit();
                    BackgroundSource = img;
                }
                else
                {
                    BackgroundSource = null;
                }
            }
        }

        public BitmapSource BackgroundSource {
            get { return _BackgroundSource; }
            set {
                _BackgroundSource = value;
                OnPropertyChanged("BackgroundSource");
            }
        }


        /// <summary>
        /// サムネイルオブジェクト
        /// </summary>
        public BitmapSource ThumbSource {
            // Built on first read when nothing has been assigned.
            get {
                if (_thumbSource == null)
                {
                    bool normalGeneration = false;
                    try
                    {
                        // A '#' marks a colour background. It gets a solid 192x108 Bgra32 image.
                        // The stride is 192 * 32 / 8 = 768 bytes, so the buffer is 108 * 768 =
                        // 82944 bytes. Each pixel at offset i * 768 + j * 4 receives the bytes B,
                        // G, R, A in that order.
                        if (_background.Contains('#'))
                        {
                            var color = (Color)ColorConverter.ConvertFromString(_background);
                            int width = 192;
                            int height = 108;
                            var format = PixelFormats.Bgra32;

                            int rawStride = width * format.BitsPerPixel / 8;
                            var data = new byte[height * rawStride];
                            for (int i = 0; i < height; i++)
                            {
                                for (int j = 0; j < width; j++)
                                {
                                    int x = i * rawStride + j * 4;
                                    data[x] = color.B;
                                    data[x + 1] = color.G;
                                    data[x + 2] = color.R;
                                    data[x + 3] = color.A;
                                }
                            }
                            _thumbSource = BitmapSource.Create(
                                width, height, 72.0, 72.0, PixelFormats.Bgra32,
                                null, data, rawStride);
                        }
                        else
                        {
                            normalGeneration = true;
                        }
                    }
                    catch
                    {
                        // When the colour string does not parse, the code falls back to loading it
                        // as an image path.
                        normalGeneration = true;
                    }
                    if (normalGeneration)
                    {
                        var img = new BitmapImage();
                        img.BeginInit();
                        img.CacheOption = BitmapCacheOption.None;
                        // Loads the thumbnail from a parallel Cache folder. For the default
                        // background the path becomes .../Images/Cache/imgBackground1.jpg.
                        img.UriSource = new Uri(_background.Replace(@"/Images/", @"/Images/Cache/"), UriKind.RelativeOrAbsolute);
                        img.EndInit();
                        _thumbSource = img;
                    }

                }
                return _thumbSource;
            }
            set {
                _thumbSource = value;
                OnPropertyChanged("ThumbSource");
            }
        }

        /// <summary>
        /// UI上にサムネイルを表示するため用
        /// </summary>
        public WriteableBitmap ThumbBitmap {
            get {
                if (_thumbBitmap == null)
                {

                    // A writable copy of ThumbSource. UpdateThumb later writes pixels into this
                    // copy without touching the source.
                    _thumbBitmap = new WriteableBitmap(ThumbSource);
                }

                return _thumbBitmap;
            }
            set {
                _thumbBitmap = value;
                OnPropertyChanged("ThumbBitmap");
            }
        }

        #endregion

        #region イベント

        internal event EventHandler<SelectionMovingEventArgs> SelectionMoving;
        internal event EventHandler<SelectionRotatingDeltaEventArgs> SelectionRotating;
        internal event EventHandler<SelectionResizingEventArgs> SelectionResizing;
        internal event EventHandler<ManipulationDeltaEventArgs> SelectionManipulate;

        internal event EventHandler<SelectionEventArgs> SelectionComplete;
        internal event EventHandler<MultiSelectionEventArgs> MultiSelectionComplete;

        internal event EventHandler<EventArgs> SelectionClear;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataModel() {
            CommandStack = new CommandStack();

            // Key is taken from the current DateTime tick count after a one-millisecond sleep. The
            // key also indexes SerializingDataModel and is copied into pasted objects as
            // ParentKey.
            System.Threading.Thread.Sleep(1);
            Key = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Deserializationコンストラクタ
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DataModel(SerializationInfo info, StreamingContext context) {
            CommandStack = new CommandStack();

            this.Key = (long)info.GetValue("Key", typeof(long));
            this.ObjectModels = (ObservableCollection<CustomObjectModel>)info.GetValue("ObjectModels", typeof(ObservableCollection<CustomObjectModel>));
            this.Background = info.GetString("Background");

            // Registers this page under its key before the rest of the read finishes. The entry
            // stays until DeserializeComplete clears the map or Dispose removes it.
            _serializingDataModel[this.Key] = this;

            var thumbBytes = (byte[])info.GetValue("ThumbBitmap", typeof(byte[]));
            using (var ms = new MemoryStream(thumbBytes, 0, thumbBytes.Length, writable: false, publiclyVisible: true))
            {
                ms.Position = 0;
                var img = new BitmapImage();
                img.BeginInit();
                // OnLoad decodes the whole PNG during EndInit, so the stream can close when the
                // using block ends. The frozen image becomes ThumbSource and a writable copy
                // becomes ThumbBitmap.
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.StreamSource = ms;
                img.EndInit();
                img.Freeze();

                var bmp = new WriteableBitmap(img);

                ThumbSource = img;
                ThumbBitmap = bmp;
            }

            // The BackgroundBuffer entry is written only when the page had background bytes.
            // SerializationInfo.GetValue throws for a missing name, and that exception is caught
            // so the buffer stays null.
            try
            {
                var backgroundBytes = (byte[])info.GetValue("BackgroundBuffer", typeof(byte[]));
                this.BackgroundBuffer = new MemoryStream(backgroundBytes, 0, backgroundBytes.Length, writable: true, publiclyVisible: true);
            }
            catch
            {
                //ない時は無い時
            }
        }

        /// <summary>
        /// Writes the same names the deserialization constructor reads. BackgroundBuffer is added
        /// only when it is not null.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context) {

            info.AddValue("Key", Key);
            info.AddValue("ObjectModels", this.ObjectModels);

            info.AddValue("Background", Background);


            using (var ms = new MemoryStream())
            {
                // Encodes the thumbnail as PNG so that the bitmap is stored as bytes.
                var encoder = new PngBitmapEncoder();

                encoder.Frames.Add(BitmapFrame.Create(ThumbBitmap));//ThumbSourceだとフリーズを解除しないといけない

                encoder.Save(ms);

                info.AddValue("ThumbBitmap", ms.GetBuffer());
            }

            if (BackgroundBuffer != null)
            {
                info.AddValue("BackgroundBuffer", BackgroundBuffer.GetBuffer());
            }
        }

        #region サムネイル

        /// <summary>
        /// サムネイルを更新する。
        /// </summary>
        internal void UpdateThumb(RenderTargetBitmap bitmap) {
            // When the rendered size differs from the current thumbnail, both thumbnail properties
            // are replaced with new objects. Otherwise the pixels are copied into the existing
            // WriteableBitmap, so anything bound to it updates in place.
            if (bitmap.PixelWidth != ThumbSource.PixelWidth
                || bitmap.PixelHeight != ThumbSource.PixelHeight)
            {
                ThumbSource = bitmap;
                ThumbBitmap = new WriteableBitmap(bitmap);
            }
            else
            {
                //回転すると、コピーもとのワークバッファサイズを超過してしまう

                ThumbBitmap.Lock();
                try
                {

                    // The destination size is stride times height of the existing back buffer. Any
                    // exception from the copy is swallowed, and the finally block always releases
                    // the lock.
                    bitmap.CopyPixels(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight)
                        , ThumbBitmap.BackBuffer
                        , ThumbBitmap.BackBufferStride * ThumbBitmap.PixelHeight //バッファサイズ
                        , ThumbBitmap.BackBufferStride //左から数えた次の行を探すバイト数
                        );

                    // Marks the copied area changed so WPF redraws it after Unlock.
                    ThumbBitmap.AddDirtyRect(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight));
                }
                catch
                {
                    //失敗の可能性ある。例外でつぶさない
                }
                finally
                {
                    ThumbBitmap.Unlock();
                }
            }
        }

        #endregion

        #region オブジェクト操作+Undo/Redo

        /// <summary>
        /// オブジェクト削除
        /// </summary>
        /// <param name="selectedModels"></param>
        /// <param name="isSkipCommand"></param>
        internal void Remove(IEnumerable<CustomObjectModel> selectedModels, bool isSkipCommand = false) {
            // An empty selection returns early, so no empty command is pushed.
            if (selectedModels.Count() == 0)
            {
                return;
            }
            if (!isSkipCommand)
            {
                // The command is pushed before the objects are removed, with a list copy of the
                // selection in the third argument. AddObject puts its model in the second argument
                // instead. Each model then removes itself, and the selection is cleared and
                // refreshed.
                var command = new BasicCommandItem(this, null, selectedModels.ToList());
                _commandStack.Enqueue(command);
            }
            foreach (var customObjectModel in selectedModels)
            {
                customObjectModel.Remove();
            }
            SelectionInfo.Clear();

            SelectionInfo.Update();
        }

        /// <summary>
        /// 最前面へ
        /// </summary>
        /// <param name="selectedModels"></param>
        internal void BringFront(IEnumerable<CustomObjectModel> selectedModels) {
            //Reverseしないとまとめて動かせない
            foreach (var item in selectedModels.Reverse())
            {
                // Moves each item one place toward the end of the list. Example with [A,B,C] and
                // A, B selected in that order. Reversed, B goes to index 2 giving [A,C,B], then A
                // goes to index 1 giving [C,A,B]. In forward order A and B would just swap back.
                // An item already last stays put.
                int i = ObjectModels.IndexOf(item);
                if ((i + 1) < ObjectModels.Count)
                {
                    ObjectModels.Remove(item);
                    ObjectModels.Insert(i + 1, item);
                }
            }
        }

        /// <summary>
        /// 現時点で最前面へ
        /// </summary>
        internal void BringFrontEnd(IEnumerable<CustomObjectModel> selectedModels) {
            // Each item is appended in selection order, so the selected items end up last and keep
            // that order among themselves.
            foreach (var item in selectedModels)
            {
                ObjectModels.Remove(item);
                ObjectModels.Add(item);
            }
        }

        /// <summary>
        /// 背面へ
        /// </summary>
        /// <param name="selectedModels"></param>
        internal void BringBack(IEnumerable<CustomObjectModel> selectedModels) {
            foreach (var item in selectedModels)
            {
                // Moves each item one place toward index 0, in forward order. Example with [A,B,C]
                // and B, C selected. B goes to 0 giving [B,A,C], then C goes to 1 giving [B,C,A].
                // An item at index 0 stays put.
                int i = ObjectModels.IndexOf(item);
                if ((i - 1) >= 0)
                {
                    ObjectModels.Remove(item);
                    ObjectModels.Insert(i - 1, item);
                }
            }
        }

        /// <summary>
        /// 現時点で最背面へ
        /// </summary>
        internal void BringBackEnd(IEnumerable<CustomObjectModel> selectedModels) {
            //Reverseしないとまとめて動かせない
            foreach (var item in selectedModels.Reverse())
            {
                // Inserting at 0 in reverse order leaves the selection at the start in its
                // original order. With A, B selected, B is inserted first, then A ahead of it,
                // giving [A,B,...].
                ObjectModels.Remove(item);
                ObjectModels.Insert(0, item);
            }
        }

        #endregion

        #region コールバック(外部イベントのコールバック)

        #region 選択

        /// <summary>
        /// This and the next three handlers raise their event first and only then call
        /// SelectionInfo.Update. Subscribers see the selection state from before the update.
        /// </summary>
        internal void RaiseSelectionResizing(SelectionResizingEventArgs e) {
            if (SelectionResizing != null)
            {
                SelectionResizing(this, e);
            }
            SelectionInfo.Update();
        }

        internal void RaiseSelectionMoving(SelectionMovingEventArgs e) {
            if (SelectionMoving != null)
            {
                SelectionMoving(this, e);
            }
            SelectionInfo.Update();
        }

        internal void RaiseSelectionRotating(SelectionRotatingDeltaEventArgs e) {
            if (SelectionRotating != null)
            {
                SelectionRotating(this, e);
            }
            SelectionInfo.Update();
        }

        internal void RaiseSelectionManipulate(ManipulationDeltaEventArgs e) {
            if (SelectionManipulate != null)
            {
                SelectionManipulate(this, e);
            }
            SelectionInfo.Update();
        }

        internal void RaiseSelectionComplete(SelectionEventArgs e) {
            if (SelectionComplete != null)
            {
                SelectionComplete(this, e);
            }

            // The selection is set after subscribers have run.
            SelectionInfo.SetSelection(e.SelectedModel);
        }

        internal void RaiseMultiSelectionComplete(MultiSelectionEventArgs e) {
            if (MultiSelectionComplete != null)
            {
                MultiSelectionComplete(this, e);
            }

            SelectionInfo.SetSelection(e.SelectedModels);
        }

        internal void RaiseSelectionClear(EventArgs e) {
            // Unlike the other handlers, this one clears the selection before raising the event.
            SelectionInfo.Clear();
            if (SelectionClear != null)
            {
                SelectionClear(this, e);
            }
        }

        #endregion

        #region UndoRedo
        /// <summary>
        /// Passing isCommandSkip true adds the object without an undo record.
        /// </summary>
        internal void AddObject(CustomObjectModel model, bool isCommandSkip = false) {
            if (!isCommandSkip)
            {
                var command = new BasicCommandItem(this, new[] { model }, null);
                _commandStack.Enqueue(command);
            }
            ObjectModels.Add(model);
        }

        internal void Undo() {
            _commandStack.Undo();
        }

        internal void Redo() {
            _commandStack.Redo();
        }
        #endregion

        /// <summary>
        /// アンドゥスタックを初期化する。
        /// </summary>
        internal void ResetCommandStack() {
            // The old stack is disposed before a new, empty one is assigned through the notifying
            // property.
            _commandStack.Dispose();

            CommandStack = new CommandStack();
        }

        #region 消しゴム

        /// <summary>
        /// Only the first hit on a model during a gesture stores a clone of the strokes passed in.
        /// Later hits on the same model change neither collection.
        /// </summary>
        internal void EraseHit(CustomObjectModel model, StrokeCollection strokes) {
            if (!_collectedEraseOriginStrokes.ContainsKey(model))
            {
                _collectedEraseOriginStrokes.Add(model, strokes.Clone());
            }
            if (!_collectedEraseStrokes.Contains(model))
            {
                _collectedEraseStrokes.Add(model);
            }
        }

        internal void EraseEnd() {
            var collectedElements = new Dictionary<CustomObjectModel, StrokeCollection>();
            foreach (var model in _collectedEraseStrokes)
            {
                // Takes a clone of each touched model's current strokes as the after-state, paired
                // with the before-state gathered by EraseHit.
                collectedElements.Add(model, model.Strokes.Clone());
            }
            if (_collectedEraseOriginStrokes.Count > 0)
            {
                var command = new StrokeCommandItem(this, _collectedEraseOriginStrokes, collectedElements);
                _commandStack.Enqueue(command);
            }
            // The command keeps the dictionary instance it was given. Assigning new collections,
            // rather than calling Clear, leaves that instance unchanged and starts the next
            // gesture empty.
            _collectedEraseOriginStrokes = new Dictionary<CustomObjectModel, StrokeCollection>();
            _collectedEraseStrokes = new List<CustomObjectModel>();
        }

        #endregion

        #region 変形

        /// <summary>
        /// Only the first call for a model in a gesture records its X, Y, Width, Height and Angle
        /// as the before-state.
        /// </summary>
        internal void MeasureChanged(CustomObjectModel model) {
            if (!_collectedOriginMeasureInfo.ContainsKey(model))
            {
                _collectedOriginMeasureInfo.Add(model,
                    new MeasureInfo(model.X, model.Y, model.Width, model.Height, model.Angle));
            }
            if (!_collectedMeasureInfo.Contains(model))
            {
                _collectedMeasureInfo.Add(model);
            }
        }

        internal void MeasureEnd() {
            var collectedElements = new Dictionary<CustomObjectModel, MeasureInfo>();
            foreach (var model in _collectedMeasureInfo)
            {
                collectedElements.Add(model,
                    new MeasureInfo(model.X, model.Y, model.Width, model.Height, model.Angle));
            }

            // A gesture with no recorded changes pushes no command. Afterwards both collections
            // are replaced with new ones, as in EraseEnd.
            if (_collectedOriginMeasureInfo.Count > 0)
            {
                var command = new ControlMeasureCommandItem(this, _collectedOriginMeasureInfo, collectedElements);
                _commandStack.Enqueue(command);
            }

            _collectedOriginMeasureInfo = new Dictionary<CustomObjectModel, MeasureInfo>();
            _collectedMeasureInfo = new List<CustomObjectModel>();
        }

        #endregion

        #endregion

        #region Deserialize

        /// <summary>
        /// グループ->親子 リンク確定コールバック
        /// </summary>
        public void DeserializeComplete() {
            // Empties the static map for every page, not only this one.
            SerializingDataModel.Clear();
        }


        //undo/redo対策

        private static Dictionary<long, DataModel> _serializingDataModel = new Dictionary<long, DataModel>();

        /// <summary>
        /// A static map from page key to page, shared by all instances. The deserialization
        /// constructor fills it.
        /// </summary>
        internal static Dictionary<long, DataModel> SerializingDataModel {
            get {
                return _serializingDataModel;
            }
        }

        internal void PasteComplete(CustomObjectModel model) {
            // The pasted object is bound to this page by key and reference, initialised with
            // false, and added with an undo record.
            model.ParentKey = this.Key;
            model.NowDataModel = this;

            model.Init(false);

            AddObject(model, isCommandSkip: false);
        }

        #endregion

        #region IDisposable 実装

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose() {
            //GIFないかも
            if (BackgroundBuffer != null)
            {
                // The property setter also closes the old stream and clears BackgroundSource when
                // null is assigned.
                BackgroundBuffer.Dispose();
                BackgroundBuffer.Close();
                BackgroundBuffer = null;
            }

            // Each object on the page is disposed along with the page.
            foreach (var item in ObjectModels)
            {
                item.Dispose();
            }

            // Removes only this page's entry from the shared map.
            if (_serializingDataModel.ContainsKey(this.Key))
            {
                _serializingDataModel.Remove(this.Key);
            }

            //ごみ拾い
            GC.Collect();
            // Waiting for finalizers between two collections lets objects freed by finalizers be
            // reclaimed in the second pass.
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        #endregion

    }

    /// <summary>
    /// A snapshot of an object's position, size and angle, used as the before and after state of a
    /// transform undo command.
    /// </summary>
    public class MeasureInfo {
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Angle { get; set; }

        public MeasureInfo(double x, double y, double width, double height, double angle) {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            Angle = angle;
        }
    }
}
