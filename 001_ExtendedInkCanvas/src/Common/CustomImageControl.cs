/*
 * Declares a control with no members of its own; its look comes from a default style keyed to its
 * own type, registered in the static constructor.
 */
using ExtendedInkCanvas.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace ExtendedInkCanvas.Common
{
    public class CustomImageControl : Control
    {
        static CustomImageControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CustomImageControl), new FrameworkPropertyMetadata(
                    typeof(CustomImageControl)));
        }
    }
}
