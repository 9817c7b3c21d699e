using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Aurora.TopToolbar.Converters
{
    public class ZoomModeButtonVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// The parameter must be of the bound value's type, because a XAML string never equals an
        /// enum value. A null value throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
