/*
 * Identifies the three kinds of objects a canvas page holds: stroke, image and text.
 */
using System.Windows;

namespace ExtendedInkCanvas.Model {
    public enum CustomObjectTypes {
        Stroke,
        Image,
        Text,
    }
}
