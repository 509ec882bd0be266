/*
 * Hosts one canvas object and, when its template is applied, picks the child to show from the
 * bound model's CustomObjectType. A stroke gets a CustomInkPresenter, an image a
 * CustomImageControl and text a CustomTextControl, each added to the template grid named
 * "gridRoot". For image and text, the model's Control is also set to the new child. In every case
 * the model receives the canvas that owns this control.
 */
using System.Windows;
using ExtendedInkCanvas.Common;
using ExtendedInkCanvas.Model;

namespace ExtendedInkCanvas.Common
{
    using System.Windows.Controls;

    public class CustomObjectControl : Control
    {
        ExtendedInkCanvas _inkCanvas;

        public CustomInkPresenter InkPresenter
        {
            get;
            set;
        }

        public CustomImageControl ImageControl
        {
            get;
            set;
        }

        public CustomTextControl TextControl
        {
            get;
            set;
        }

        /// <summary>
        /// Finds the owning canvas through Utils.GetInkCanvas on first use and caches it for later
        /// reads.
        /// </summary>
        ExtendedInkCanvas InkCanvas
        {
            get
            {
                if (this._inkCanvas == null)
                {
                    this._inkCanvas = Utils.GetInkCanvas(this);
                }
                return this._inkCanvas;
            }
        }

        static CustomObjectControl()
        {
            // Makes the control look up its default style keyed by its own type rather than
            // Control's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomObjectControl), new FrameworkPropertyMetadata(typeof(CustomObjectControl)));
        }

        public override void OnApplyTemplate()
        {
            // Expects the data context to be a CustomObjectModel and the template to contain a
            // Grid named "gridRoot".
            CustomObjectModel model = (CustomObjectModel)this.DataContext;
            Grid templateRoot = (Grid)GetTemplateChild("gridRoot");
            if (model.CustomObjectType == CustomObjectTypes.Stroke)
            {
                InkPresenter = new CustomInkPresenter(this.InkCanvas);
               
                templateRoot.Children.Add(InkPresenter);
            }
            else if (model.CustomObjectType == CustomObjectTypes.Image)
            {
                ImageControl = new CustomImageControl();

                templateRoot.Children.Add(ImageControl);
                model.Control = ImageControl;
            }
            else if (model.CustomObjectType == CustomObjectTypes.Text)
            {
                TextControl = new CustomTextControl();

                templateRoot.Children.Add(TextControl);
                model.Control = TextControl;
            }
            model.InkCanvas = this.InkCanvas;
            base.OnApplyTemplate();
        }

        protected override void OnTemplateChanged(System.Windows.Controls.ControlTemplate oldTemplate, System.Windows.Controls.ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);
        }
    }
}
