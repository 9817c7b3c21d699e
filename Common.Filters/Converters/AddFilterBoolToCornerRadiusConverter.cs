/*
 * Maps a bool to a CornerRadius. True rounds only the right-hand corners (top-right and
 * bottom-right, radius 10), while false or null rounds all four corners at 10. ConvertBack returns
 * Binding.DoNothing, so the binding only works one way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.Filters.Converters
{
    public class AddFilterBoolToCornerRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && (bool)value
                ? new CornerRadius(0, 10, 10, 0)
                : new CornerRadius(10);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
