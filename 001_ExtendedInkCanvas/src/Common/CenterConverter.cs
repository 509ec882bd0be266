/*
 * Converts a length to minus half of it, so 40 becomes -20: an offset that would centre an element
 * of that size on a point. Only this direction is supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ExtendedInkCanvas.Common
{
    public class CenterConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs value to be a boxed double; any other type throws.
            var size = (double) value;
            return -(size / 2);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
