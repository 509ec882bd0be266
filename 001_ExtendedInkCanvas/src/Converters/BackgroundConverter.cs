/*
 * Classifies a string as "Url" when it parses as an absolute Uri and as "Color" otherwise. For
 * example, a web address gives "Url", while "#FF0000" or "Red" gives "Color".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ExtendedInkCanvas.Converters
{
    public class BackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null string makes the Uri constructor throw, which is caught and gives "Color"; a
            // non-string value fails this cast before the try.
            string str = (string) value;
            try
            {
                var uri = new Uri(str);
                return "Url";
            }
            catch (Exception e)
            {
                return "Color";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
