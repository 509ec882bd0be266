/*
 * Lookless control whose only code points WPF at the default style keyed by its own type, so all
 * of its appearance comes from that style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ExtendedInkCanvas.Common
{
    public class MultiSelectBox : Control
    {
        static MultiSelectBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MultiSelectBox), 
                new FrameworkPropertyMetadata(typeof(MultiSelectBox)));
        }
    }
}
