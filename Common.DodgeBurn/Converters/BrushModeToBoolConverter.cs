/*
 * Converts a brush-mode value to a bool by checking whether it equals the converter parameter.
 * Converting back returns the parameter for true and null for false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CyraTo;

namespace Common.DodgeBurn.Converters
{
    public class BrushModeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (BrushModeEnum)parameter == (BrushModeEnum)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool) value ? parameter : null;
        }
    }
}
