/*
 * Keeps per-device incremental hit testers that erase ink from one stroke object hosted on an
 * ExtendedInkCanvas. The canvas's Erasing events feed eraser points into the tester for that
 * device, and the tester's StrokeHit callback edits this presenter's Strokes. Testers are rebuilt
 * whenever the eraser mode, the editing mode (into Erase), the data context or the model's Strokes
 * change, because each tester is bound to one StrokeCollection and one eraser shape. When the last
 * stroke is erased, or the presenter unloads, Dispose removes the object from the canvas and
 * detaches every handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using ExtendedInkCanvas.Args;
using ExtendedInkCanvas.Model;

namespace ExtendedInkCanvas.Common
{
    public class CustomInkPresenter : InkPresenter, IDisposable
    {
        ExtendedInkCanvas _inkCanvas;
        /// <summary>
        /// One tester per input device index; the highest index (InputCount - 1) is treated as the
        /// hardware eraser.
        /// </summary>
        Dictionary<int, IncrementalStrokeHitTester> _hitTesters = new Dictionary<int, IncrementalStrokeHitTester>();

        public CustomInkPresenter(ExtendedInkCanvas inkCanvas)
        {
            // Strokes comes from the data context's Strokes property, so it follows whatever model
            // is assigned.
            this.SetBinding(InkPresenter.StrokesProperty, "Strokes");
            _inkCanvas = inkCanvas;
            _inkCanvas.Erasing += new EventHandler<ErasingEventArgs>(_inkCanvas_Erasing);
            _inkCanvas.Erased += new EventHandler<ErasedEventArgs>(_inkCanvas_Erased);
            _inkCanvas.EraserModeChanged += new EventHandler<EventArgs>(_inkCanvas_EraserModeChanged);
            _inkCanvas.EditingModeChanged += new EventHandler<EventArgs>(_inkCanvas_EditingModeChanged);
            Cursor = Cursors.None;
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(CustomInkPresenter_DataContextChanged);
            this.Unloaded += new RoutedEventHandler(CustomInkPresenter_Unloaded);
        }

        void _inkCanvas_EditingModeChanged(object sender, EventArgs e)
        {
            if (_inkCanvas.SelectedEditingMode == ExtendedInkCanvas.EditingMode.Erase)
            {
                this.ResetHitTester();
            }
        }

        void _inkCanvas_EraserModeChanged(object sender, EventArgs e)
        {
            this.ResetHitTester();
        }

        void CustomInkPresenter_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is CustomObjectModel)
            {
                ResetHitTester();
                var model = (CustomObjectModel)DataContext;
                // Removing before adding keeps a model that is assigned again from getting the
                // handler twice; removing a handler that is not attached does nothing.
                model.PropertyChanged -= new PropertyChangedEventHandler(model_PropertyChanged);
                model.PropertyChanged += new PropertyChangedEventHandler(model_PropertyChanged);
            }
        }

        void model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Strokes" && DataContext is CustomObjectModel)
            {
                ResetHitTester();
            }
        }

        void _inkCanvas_Erased(object sender, Args.ErasedEventArgs e)
        {
            ResetHitTester(e.DeviceId);
        }

        void _inkCanvas_Erasing(object sender, ErasingEventArgs e)
        {
            AddPoints(e.DeviceId, e.Points);
        }

        /// <summary>
        /// Ends every tester, then creates a fresh one for each index from 0 to InputCount - 1, so
        /// stale testers never keep reporting against an old collection or shape.
        /// </summary>
        internal void ResetHitTester()
        {
            foreach (var hitTester in _hitTesters.Values)
            {
                hitTester.EndHitTesting();
            }
            this._hitTesters.Clear();
            for (int i = 0; i < this._inkCanvas.InputCount; i++)
            {
                this.ResetHitTesterInternal(i);
            }
        }

        internal void ResetHitTester(int deviceId)
        {
            // Ending this device's tester and starting a new one after an erase gesture means the
            // next gesture starts its hit path from scratch.
            this._hitTesters[deviceId].EndHitTesting();
            this.ResetHitTesterInternal(deviceId);
        }

        private void ResetHitTesterInternal(int deviceId)
        {
            if (deviceId >= 0)
            {
                IncrementalStrokeHitTester hitTester = null;
                // With InputCount 3, devices 0 and 1 get EraserShape and device 2 gets
                // HardwareEraserShape.
                if (deviceId == this._inkCanvas.InputCount - 1)
                {
                    hitTester = ((CustomObjectModel)this.DataContext).Strokes.GetIncrementalStrokeHitTester(this._inkCanvas.HardwareEraserShape);
                }
                else
                {
                    hitTester = ((CustomObjectModel)this.DataContext).Strokes.GetIncrementalStrokeHitTester(this._inkCanvas.EraserShape);
                }
                hitTester.StrokeHit += new StrokeHitEventHandler(_hitTester_StrokeHit);
                this._hitTesters[deviceId] = hitTester;
            }
        }

        private void AddPoints(int deviceId, StylusPointCollection col)
        {
            IncrementalHitTester hitTester = this._hitTesters[deviceId];
            if (hitTester != null)
            {
                CustomObjectModel model = (CustomObjectModel)this.DataContext;
                // Canvas points are moved into the object's local space; a point at (120, 80) on a
                // model at (100, 50) becomes (20, 30).
                IEnumerable<Point> points = col.Select((StylusPoint data) => new Point(data.X - model.X, data.Y - model.Y));
                hitTester.AddPoints(points);
            }
        }

        void _hitTester_StrokeHit(object sender, StrokeHitEventArgs e)
        {
            bool isHardwareEraser = false;
            // Compares the sender with the tester at the last index to tell whether the hardware
            // eraser made this hit.
            int key = this._inkCanvas.InputCount - 1;
            if (this._hitTesters.ContainsKey(key) && this._hitTesters[key].Equals(sender))
            {
                isHardwareEraser = true;
            }
            // Only a non-hardware eraser in Stroke mode removes the whole stroke; the hardware
            // eraser always erases by point.
            if (this._inkCanvas.SelectedEraserMode == ExtendedInkCanvas.EraserMode.Stroke && !isHardwareEraser)
            {
                CustomObjectModel model = (CustomObjectModel)this.DataContext;
                // The canvas's current data model is given the model and the strokes before the
                // collection changes.
                this._inkCanvas.NowDataModel.EraseHit(model, this.Strokes);
                this.Strokes.Remove(e.HitStroke);
            }
            else
            {
                CustomObjectModel model = (CustomObjectModel)this.DataContext;
                this._inkCanvas.NowDataModel.EraseHit(model, this.Strokes);
                // Point erasing returns the pieces of the stroke left outside the eraser path; an
                // empty result means the whole stroke went.
                StrokeCollection erasedStrokes = e.GetPointEraseResults();
                if (erasedStrokes.Count > 0)
                {
                    this.Strokes.Replace(e.HitStroke, erasedStrokes);
                }
                else
                {
                    this.Strokes.Remove(e.HitStroke);
                }
            }
            if (this.Strokes.Count == 0)
            {
                // An object whose strokes are all gone removes itself from the canvas.
                this.Dispose();
            }
        }

        public void Dispose()
        {
            // Removes the object from the canvas first, then detaches from the model, the canvas
            // and this element so no further events reach it.
            this._inkCanvas.RemoveObjectSkipCommand(this.DataContext);
            if (this.DataContext is CustomObjectModel)
            {
                CustomObjectModel model = (CustomObjectModel)this.DataContext;
                model.PropertyChanged -= new PropertyChangedEventHandler(model_PropertyChanged);
            }
            _inkCanvas.Erasing -= new EventHandler<ErasingEventArgs>(_inkCanvas_Erasing);
            _inkCanvas.Erased -= new EventHandler<ErasedEventArgs>(_inkCanvas_Erased);
            _inkCanvas.EraserModeChanged -= new EventHandler<EventArgs>(_inkCanvas_EraserModeChanged);
            _inkCanvas.EditingModeChanged -= new EventHandler<EventArgs>(_inkCanvas_EditingModeChanged);
            foreach (var hitTester in this._hitTesters.Values)
            {
                hitTester.EndHitTesting();
            }
            this._hitTesters.Clear();
            this.DataContextChanged -= new DependencyPropertyChangedEventHandler(CustomInkPresenter_DataContextChanged);
            this.Unloaded -= new RoutedEventHandler(CustomInkPresenter_Unloaded);
        }

        void CustomInkPresenter_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Dispose();
        }
    }
}
