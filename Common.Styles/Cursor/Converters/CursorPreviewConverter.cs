/*
 * Turns an integer into a small preview size for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.Styles.Cursor.Converters
{
    public class CursorPreviewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var offset = 3;
            var multiplier = 10;
            var divider = 400;
            // The value must be a boxed int and the math is integer: 100 gives 1000 / 400 = 2,
            // plus 3 is 5, while 0 to 39 give 3.
            var result = ((int)value * multiplier / divider) + offset;

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
