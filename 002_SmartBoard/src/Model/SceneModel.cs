/*
 * Represents one page of a tab: its DataModel of drawn content plus zoom and scroll offsets.
 * Index, IsLastest, CanPrev and CanNext are computed from this scene's position in
 * Engine.NowDocumentModel.SelectedTab.Scenes. They therefore describe only pages of the selected
 * tab, and bindings see new values only when Update is called. Serialization writes just
 * DataModel, so Clone and deserialized copies start with zoom 1.0 and zero scroll offsets.
 */
using System.Runtime.Serialization;
using ExtendedInkCanvas.Model;
using System;
using System.Windows.Controls;
using System.Windows;
using System.Linq;
using System.IO;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Printing;
using System.Windows.Markup;
using System.IO.Packaging;
using System.Windows.Ink;
using ExtendedInkCanvas;
using SmartBoard.Common;
using static SmartBoard.Model.Common;

namespace SmartBoard.Model
{
    [Serializable]
    public class SceneModel : ModelBase, IDisposable, ISerializable, ICloneable
    {

        private DataModel _dataModel = new DataModel();
        public DataModel DataModel
        {
            get
            {
                return _dataModel;
            }
            set
            {
                _dataModel = value;
                OnPropertyChanged("DataModel");
            }
        }

        public int Index
        {
            get
            {
                // One-based. A scene not in the selected tab gets -1 from IndexOf and so an Index
                // of 0.
                return Engine.NowDocumentModel.SelectedTab.Scenes.IndexOf(this) + 1;
            }
        }

        public string ZoomString
        {
            get
            {
                // The percent format multiplies by 100, so a zoom of 1.25 shows as "125%".
                return (_zoom).ToString("#%");
            }
        }

        private double _zoom = 1.0;
        public double Zoom
        {
            get
            {
                return _zoom;
            }
            set
            {
                _zoom = value;
                OnPropertyChanged("Zoom");
                OnPropertyChanged("ZoomString");
            }
        }


        public bool IsLastest
        {
            get
            {
                if (Index == Engine.NowDocumentModel.SelectedTab.Scenes.Count) return true;
                else return false;
            }
        }

        public bool CanPrev
        {
            get
            {
                // True for every Index except 1, so a scene outside the selected tab (Index 0)
                // also reports true.
                if ((Index - 1) != 0) return true;
                else return false;
            }
        }

        public bool CanNext
        {
            get
            {
                if (Index < Engine.NowDocumentModel.SelectedTab.Scenes.Count) return true;
                else return false;
            }
        }

        public SceneModel()
        {
            _dataModel.Background = Config.Background;
        }

        /// <summary>
        /// Field initializers still run here, which is why zoom is back at 1.0. The background
        /// comes from the stored DataModel, not from Config.
        /// </summary>
        public SceneModel(SerializationInfo info, StreamingContext context)
        {
            DataModel = (DataModel)info.GetValue("DataModel", typeof(DataModel));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DataModel", DataModel);
        }

        /// <summary>
        /// The owning tab calls this after inserts and removals, because these four values change
        /// with the scene's position.
        /// </summary>
        public void Update()
        {
            OnPropertyChanged("Index");
            OnPropertyChanged("IsLastest");
            OnPropertyChanged("CanPrev");
            OnPropertyChanged("CanNext");
        }

        public void Dispose()
        {
            DataModel.Dispose();
        }

        private double _scrollVerticalOffset;

        public double ScrollVerticalOffset
        {
            get { return _scrollVerticalOffset; }
            set
            {
                _scrollVerticalOffset = value;
                OnPropertyChanged("ScrollVerticalOffset");
            }
        }
        private double _scrollHorizontalOffset;
        public double ScrollHorizontalOffset
        {
            get { return _scrollHorizontalOffset; }
            set
            {
                _scrollHorizontalOffset = value;
                OnPropertyChanged("ScrollHorizontalOffset");
            }
        }

        /// <summary>
        /// Steps of 0.25 within 1.0 to 2.0. From 1.0, four calls reach 2.0 and a fifth does
        /// nothing; ZoomOut mirrors this down to 1.0. The Zoom setter itself has no bounds.
        /// </summary>
        public void ZoomIn()
        {
            if (Zoom + 0.25 <= 2)
                Zoom += 0.25;
        }

        public void ZoomOut()
        {
            if (Zoom - 0.25 >= 1)
                Zoom -= 0.25;
        }

        public object Clone()
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            bf.Serialize(stream, this);
            // Rewinding is needed because Deserialize reads from the current position, which sits
            // at the end after Serialize.
            stream.Position = 0;
            object result = bf.Deserialize(stream);
            stream.Close();
            return result;
        }
    }
}
