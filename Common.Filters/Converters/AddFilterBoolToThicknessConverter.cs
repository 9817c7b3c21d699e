/*
 * Maps a bool to a Thickness given as left, top, right, bottom. True drops the left edge and keeps
 * 1 on the other three sides, while false or null gives 1 on every side. ConvertBack leaves the
 * source untouched.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.Filters.Converters
{
    public class AddFilterBoolToThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && (bool)value
                ? new Thickness(0, 1, 1, 1)
                : new Thickness(1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
