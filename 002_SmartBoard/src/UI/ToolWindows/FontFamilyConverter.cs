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
            var f1 = (string)value;
            // Yields null when nothing matches and throws if two font list entries share a Source,
            // so names must be unique.
            FontData f = Config.FontList.Where(p => p.Source == f1).SingleOrDefault();
            if (f != null)
            {

                return f;
            }

            // Unknown names show as empty text.
            return "";

        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var f = (FontData)value;

                return f.Source;
            }
            return Config.FontList.Where(p => p.Source == "Arial").Select(p => p.Source).SingleOrDefault(); ;
        }
    }
}
