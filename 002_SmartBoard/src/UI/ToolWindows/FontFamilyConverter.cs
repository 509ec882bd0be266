/*
 * Converts in both directions between a font source string and its matching FontData entry in
 * Config.FontList, for WPF bindings.
 */
using static SmartBoard.Model.Common;
using static SmartBoard.Model.ConfigModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SmartBoard.UI.ToolWindows
{
    public class FontFamilyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var fontSource = (string)value;
            // SingleOrDefault gives null when no entry matches and throws if two entries share the
            // same Source.
            FontData font = Config.FontList.Where(p => p.Source == fontSource).SingleOrDefault();
            if (font != null)
            {

                return font;
            }

            // An unmatched source returns an empty string rather than null.
            return "";

        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var font = (FontData)value;

                return font.Source;
            }
            // A null value returns "Arial" only if the list holds that source, otherwise null.
            return Config.FontList.Where(p => p.Source == "Arial").Select(p => p.Source).SingleOrDefault(); ;
        }
    }
}
