/*
 * Defines undo and redo steps for three kinds of canvas edit; each holds the DataModel and the
 * before and after state it needs. Stroke steps restore cloned stroke collections for each object.
 * They re-add an object on undo if it has left the model, and remove it on redo when its strokes
 * end up empty. Basic steps add or remove whole objects, and undo reverses both lists. Measure
 * steps reapply the stored position, size and angle. Every add or remove here passes true as the
 * second DataModel argument, and every re-add is followed by Init(false).
 */
using ExtendedInkCanvas.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;

namespace ExtendedInkCanvas.UndoRedo
{
    public abstract class CommandItem
    {
        public abstract void Undo();
        public abstract void Redo();
    }

    public class StrokeCommandItem : CommandItem
    {
        private DataModel _dataModel;

        private Dictionary<CustomObjectModel, StrokeCollection> _originStrokes;

        private Dictionary<CustomObjectModel, StrokeCollection> _changedStrokes;

        public StrokeCommandItem(DataModel dataModel, Dictionary<CustomObjectModel, StrokeCollection> originStrokes, Dictionary<CustomObjectModel, StrokeCollection> changedStrokes)
        {
            _dataModel = dataModel;
            _originStrokes = originStrokes;
            _changedStrokes = changedStrokes;
        }

        public override void Undo()
        {
            foreach (var item in _originStrokes.Keys)
            {
                // Assigning a clone keeps the stored snapshot unchanged, so the same step can be
                // undone and redone repeatedly without later stroke edits leaking into it.
                item.Strokes = _originStrokes[item].Clone();

                // Re-adds an object that is no longer in ObjectModels, such as one a redo removed
                // after its strokes became empty.
                if (!_dataModel.ObjectModels.Contains(item))
                {
                    _dataModel.AddObject(item, true);
                    item.Init(false);
                }
            }
        }

        public override void Redo()
        {
            foreach (var item in _changedStrokes.Keys)
            {
                item.Strokes = _changedStrokes[item].Clone();

                // An object whose restored strokes are empty is removed from the model. An item
                // with 3 strokes before and 0 after is emptied and removed on redo, and undo
                // restores its 3 strokes and re-adds it.
                if (item.Strokes.Count == 0)
                {
                    _dataModel.Remove(new CustomObjectModel[] { item }, true);
                }
            }
        }
    }

    public class BasicCommandItem : CommandItem
    {
        private DataModel _dataModel;

        private IEnumerable<CustomObjectModel> _addedModels { get; set; }

        private IEnumerable<CustomObjectModel> _removedModels { get; set; }

        public BasicCommandItem(DataModel dataModel, IEnumerable<CustomObjectModel> addedModels, IEnumerable<CustomObjectModel> removedModels)
        {
            _dataModel = dataModel;
            _addedModels = addedModels;
            _removedModels = removedModels;
        }

        /// <summary>
        /// Undo removes what was added before restoring what was removed, and Redo reverses that
        /// order. Either list may be null, and a null list is skipped.
        /// </summary>
        public override void Undo()
        {
            if (_addedModels != null)
            {
                foreach (var item in _addedModels)
                {
                    _dataModel.Remove(new CustomObjectModel[] { item }, true);
                }
            }

            if (_removedModels != null)
            {
                foreach (var item in _removedModels)
                {
                    _dataModel.AddObject(item, true);
                    item.Init(false);
                }
            }
        }

        public override void Redo()
        {
            if (_removedModels != null)
            {
                foreach (var item in _removedModels)
                {
                    _dataModel.Remove(new CustomObjectModel[] { item }, true);
                }
            }

            if (_addedModels != null)
            {
                foreach (var item in _addedModels)
                {
                    _dataModel.AddObject(item, true);
                    item.Init(false);
                }
            }
        }
    }

    public class ControlMeasureCommandItem : CommandItem
    {
        private DataModel _dataModel;

        private Dictionary<CustomObjectModel, MeasureInfo> _originInfo;

        private Dictionary<CustomObjectModel, MeasureInfo> _changedInfo;

        public ControlMeasureCommandItem(DataModel dataModel, Dictionary<CustomObjectModel, MeasureInfo> originInfo, Dictionary<CustomObjectModel, MeasureInfo> changedInfo)
        {
            _dataModel = dataModel;
            _originInfo = originInfo;
            _changedInfo = changedInfo;
        }

        /// <summary>
        /// Restores all five measurements for each object in the origin dictionary; objects present
        /// only in the changed dictionary are left as they are.
        /// </summary>
        public override void Undo()
        {
            foreach (var item in _originInfo.Keys)
            {
                item.X = _originInfo[item].X;
                item.Y = _originInfo[item].Y;
                item.Width = _originInfo[item].Width;
                item.Height = _originInfo[item].Height;
                item.Angle = _originInfo[item].Angle;
            }
        }

        public override void Redo()
        {
            foreach (var item in _changedInfo.Keys)
            {
                item.X = _changedInfo[item].X;
                item.Y = _changedInfo[item].Y;
                item.Width = _changedInfo[item].Width;
                item.Height = _changedInfo[item].Height;
                item.Angle = _changedInfo[item].Angle;
            }
        }
    }
}
