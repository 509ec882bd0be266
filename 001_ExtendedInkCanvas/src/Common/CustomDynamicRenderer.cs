/*
 * Draws live ink for one stylus device, and only while the canvas is in an editing mode meant for
 * drawing. Each stylus callback first maps the raw device id through
 * ExtendedInkCanvas.TranscodingDeviceID and compares it with the id given at construction. It then
 * drops the input while the canvas reports a palm. Enabled is recomputed whenever the canvas
 * raises EditingModeChanged, so each instance follows the mode without polling it.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;

namespace ExtendedInkCanvas.Common
{
    public class CustomDynamicRenderer : DynamicRenderer
    {
        private ExtendedInkCanvas _extendedInkCanvas;

        private int _stylusId = -1;

        public CustomDynamicRenderer(ExtendedInkCanvas extendedInkCanvas, int stylusId)
        {
            _stylusId = stylusId;
            _extendedInkCanvas = extendedInkCanvas;
            // RefreshEnable is not called here, so Enabled keeps whatever value the base class
            // gives it until the mode first changes or RefreshEnable is called from outside.
            _extendedInkCanvas.EditingModeChanged += _extendedInkCanvas_EditingModeChanged;
        }

        private void _extendedInkCanvas_EditingModeChanged(object sender, EventArgs e)
        {
            RefreshEnable();
        }

        /// <summary>
        /// Disables the renderer for None, Select, SelectCapture, Erase and Text, and enables it
        /// for any other mode.
        /// </summary>
        public void RefreshEnable()
        {
            if (_extendedInkCanvas.SelectedEditingMode == ExtendedInkCanvas.EditingMode.None
                || _extendedInkCanvas.SelectedEditingMode == ExtendedInkCanvas.EditingMode.Select
                || _extendedInkCanvas.SelectedEditingMode == ExtendedInkCanvas.EditingMode.SelectCapture
                || _extendedInkCanvas.SelectedEditingMode == ExtendedInkCanvas.EditingMode.Erase
                || _extendedInkCanvas.SelectedEditingMode == ExtendedInkCanvas.EditingMode.Text)
            {
                this.Enabled = false;
            }
            else
            {
                this.Enabled = true;
            }
        }

        private bool isSameStylusIdCheck(int rawStylusInputID)
        {
            // A different transcoded id means the input belongs to another stylus, so the callers
            // skip the base handler for it.
            if (ExtendedInkCanvas.TranscodingDeviceID(rawStylusInputID) != _stylusId)
                return false;
            return true;
        }

        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            if (isSameStylusIdCheck(rawStylusInput.StylusDeviceId))
            {
                // Palm contact suppresses the base call, so no live ink is started, extended or
                // finished for that input.
                if (_extendedInkCanvas.IsPalm)
                {
                    return;
                }

                base.OnStylusDown(rawStylusInput);
            }

        }

        protected override void OnStylusUp(RawStylusInput rawStylusInput)
        {
            if (isSameStylusIdCheck(rawStylusInput.StylusDeviceId))
            {
                if (_extendedInkCanvas.IsPalm)
                {
                    return;
                }

                base.OnStylusUp(rawStylusInput);
            }

        }

        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            if (isSameStylusIdCheck(rawStylusInput.StylusDeviceId))
            {
                if (_extendedInkCanvas.IsPalm)
                {
                    return;
                }

                base.OnStylusMove(rawStylusInput);
            }

        }


        /// <summary>
        /// Reads the mode through the application dispatcher with a blocking Invoke, which marshals
        /// the read onto the UI thread when stylus plug-in callbacks run elsewhere.
        /// </summary>
        private ExtendedInkCanvas.EditingMode GetEditingModeSafe()
        {
            ExtendedInkCanvas.EditingMode mode = ExtendedInkCanvas.EditingMode.None;
            System.Windows.Application.Current.Dispatcher.Invoke(
                new Action(delegate()
                {
                    mode = _extendedInkCanvas.SelectedEditingMode;
                })
            );

            return mode;
        }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            if (drawingContext == null)
            {
                throw new ArgumentNullException("drawingContext");
            }

            // Fills the stroke geometry with the given brush and passes no pen, so no outline is
            // drawn around the live ink.
            drawingContext.DrawGeometry(fillBrush, null, geometry);
        }

    }
}
