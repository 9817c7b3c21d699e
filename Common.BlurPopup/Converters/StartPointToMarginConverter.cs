/*
 * Turns a Point into a Thickness that uses X as both left and right margin, -Y as top and Y as
 * bottom, so (5,3) becomes (5,-3,5,3).
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.BlurPopup.Converters
{
    public class StartPointToMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-Point value makes this unboxing cast throw.
            var point = (Point)value;
            return new Thickness(point.X, -point.Y, point.X, point.Y);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
