/*
 * Keeps one tab's ordered pages, the selected page, and clones of removed pages so they can be
 * restored. Every operation that adds, inserts, duplicates or removes a page announces SceneInfo
 * and calls Update on each page, so their position-based properties refresh. Changing
 * SelectedScene away from an existing page clears the canvas selection and requests a delayed
 * thumbnail from Engine.InkCanvas. Only Title and Scenes are serialized, and after deserialization
 * DeserializeComplete must run to select the first page. Index and TabHeaderColor follow the tab's
 * position in Engine.NowDocumentModel.Tabs.
 */
using System.Runtime.Serialization;
using ExtendedInkCanvas.Model;
using System;
using System.Windows.Controls;
using System.Windows;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    public class TabModel : ModelBase, IDisposable, System.Runtime.Serialization.ISerializable
    {

        private string _title = string.Empty;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string SceneInfo
        {
            get
            {
                // Example: the second of five pages gives "2 / 5". With no selected page, IndexOf
                // returns -1 and the text becomes "0 / 5".
                int selectIndex = Scenes.IndexOf(SelectedScene);
                return (selectIndex + 1).ToString() + " / " + Scenes.Count;
            }
        }

        private ObservableCollection<SceneModel> _scenes = new ObservableCollection<SceneModel>();
        public ObservableCollection<SceneModel> Scenes
        {
            get
            {
                return _scenes;
            }
            set
            {
                _scenes = value;
                OnPropertyChanged("Scenes");
            }
        }

        private SceneModel _selectedScene;
        public SceneModel SelectedScene
        {
            get
            {
                return _selectedScene;
            }
            set
            {
                // Skipped while nothing is selected, as in the constructor and right after
                // deserialization, so those paths do not touch Engine.InkCanvas.
                if (_selectedScene != null)
                {
                    Engine.InkCanvas.SelectionClear();
                    Engine.InkCanvas.CreateThumbRenderDelay();
                }
                _selectedScene = value;
                OnPropertyChanged("SelectedScene");
                OnPropertyChanged("SceneInfo");
            }
        }

        /// <summary>
        /// Filled by SceneRemove and drained by SceneRestore; GetObjectData does not write it.
        /// </summary>
        private ObservableCollection<SceneModel> _deletedScenes = new ObservableCollection<SceneModel>();
        public ObservableCollection<SceneModel> DeletedScenes
        {
            get
            {
                return _deletedScenes;
            }
            set
            {
                _deletedScenes = value;
                OnPropertyChanged("DeletedScenes");
            }
        }

        public int Index
        {
            get
            {
                return Engine.NowDocumentModel.Tabs.IndexOf(this) + 1;
            }
        }

        public string TabHeaderColor
        {
            get
            {
                // Cycles three colors by position: Index 1, 4 and 7 take the first, and 2 and 5
                // take the second. A tab missing from Tabs has Index 0, so (0 - 1) % 3 is -1 in C#
                // and the result is "White".
                int colorIndex = (Index - 1) % 3;
                if (colorIndex == 0) return "#FF7C99FE";
                else if (colorIndex == 1) return "#FFA4B74D";
                else if (colorIndex == 2) return "#FFE05D6D";
                else return "White";
            }
        }

        public bool IsLastest
        {
            get
            {
                if (Index == Engine.NowDocumentModel.Tabs.Count) return true;
                else return false;
            }
        }

        public TabModel(string title, bool isClear = false)
        {
            Title = title;

            // A normal tab starts with five blank pages and a cleared one with a single page; in
            // both cases the first page is selected.
            if (!isClear)
            {
                SceneAdd(true);
                SceneAdd(true);
                SceneAdd(true);
                SceneAdd(true);
                SceneAdd(true);
            }
            else
            {
                SceneAdd(true);
            }
            SelectedScene = Scenes.FirstOrDefault();
        }

        public TabModel(SerializationInfo info, StreamingContext context)
        {
            Title = info.GetString("Title");
            // SelectedScene stays null and DeletedScenes stays empty here; DeserializeComplete
            // sets the selection later.
            Scenes = (ObservableCollection<SceneModel>)info.GetValue("Scenes", typeof(ObservableCollection<SceneModel>));
        }

        public void Update()
        {
            OnPropertyChanged("IsLastest");
            OnPropertyChanged("Index");
        }

        public void DeserializeComplete()
        {
            // Needs at least one page, because the selected page's DataModel is used right away.
            // Only that first page's DataModel gets DeserializeComplete here.
            SelectedScene = Scenes.FirstOrDefault();
            SelectedScene.DataModel.DeserializeComplete();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Title", Title);
            info.AddValue("Scenes", Scenes);
        }

        public void SceneNext()
        {
            int selectIndex = Scenes.IndexOf(SelectedScene);
            // On the last page nothing changes. With no selected page found, the index is -1 and
            // the first page is selected.
            if (Scenes.Count > (selectIndex + 1)) SelectedScene = Scenes[selectIndex + 1];
        }

        public void ScenePrev()
        {
            int selectIndex = Scenes.IndexOf(SelectedScene);
            // On the first page, or when no selected page is found, nothing changes.
            if (selectIndex > 0) SelectedScene = Scenes[selectIndex - 1];
        }

        public SceneModel SceneAdd(bool isLast = true)
        {
            SceneModel m = new SceneModel();
            // The new page is not selected in either branch. With isLast false it goes right after
            // the selected page, or at position 0 when none is selected.
            if (isLast)
            {
                Scenes.Add(m);
            }
            else
            {
                int selectIndex = Scenes.IndexOf(SelectedScene);
                Scenes.Insert(selectIndex + 1, m);
            }
            OnPropertyChanged("SceneInfo");
            foreach (var s in Scenes)
            {
                s.Update();
            }
            return m;
        }

        public SceneModel SceneRestore(SceneModel restoreScene)
        {
            // The restored page goes right after the selected one and is returned, but it is not
            // selected.
            DeletedScenes.Remove(restoreScene);
            int selectIndex = Scenes.IndexOf(SelectedScene);
            Scenes.Insert(selectIndex + 1, restoreScene);
            OnPropertyChanged("SceneInfo");
            foreach (var s in Scenes)
            {
                s.Update();
            }
            return Scenes[selectIndex + 1];
        }
        public void SceneDuplicate()
        {
            int selectIndex = Scenes.IndexOf(SelectedScene);
            // Clone carries only DataModel through serialization, so the copy starts at zoom 1.0.
            // It is inserted after the original and becomes the selection.
            SceneModel scene = (SceneModel)SelectedScene.Clone();
            // The copy gets its own key, so that a reopened document links its objects to it.
            scene.DataModel.Key = DateTime.Now.Ticks;
            foreach (var model in scene.DataModel.ObjectModels)
            {
                model.ParentKey = scene.DataModel.Key;
            }
            Scenes.Insert(selectIndex + 1, scene);
            SelectedScene = scene;
            OnPropertyChanged("SceneInfo");
            foreach (var s in Scenes)
            {
                s.Update();
            }
        }
        public void SceneRemove(SceneModel removeScene)
        {
            // The last remaining page is never removed, but the notifications below still run.
            if (Scenes.Count > 1)
            {
                int selectIndex = Scenes.IndexOf(removeScene);
                // The copy is taken before Dispose, so it is built from the page while its
                // DataModel is still undisposed.
                DeletedScenes.Add((SceneModel)removeScene.Clone());
                removeScene.Dispose();
                Scenes.Remove(removeScene);
                // Now points at the page before the removed one, or is -1 when position 0 was
                // removed.
                selectIndex--;
                // A replacement is picked when no page or the removed page is selected. It is the
                // page before the removed one, or the first page. Example: removing position 3
                // selects position 2, and removing position 0 selects position 0.
                if (SelectedScene == null || SelectedScene == removeScene)
                {
                    if (Scenes.Count > selectIndex && selectIndex >= 0) SelectedScene = Scenes[selectIndex];
                    else SelectedScene = Scenes[0];
                }
            }
            OnPropertyChanged("SceneInfo");
            foreach (var s in Scenes)
            {
                s.Update();
            }
        }
        public void Dispose()
        {
            foreach (var s in Scenes)
            {
                s.Dispose();
            }

        }
    }
}
