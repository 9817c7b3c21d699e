/*
 * Linearly rescales a double between the 20–100 range and the 0–100 range for WPF bindings:
 * Convert maps 20–100 onto 0–100, and ConvertBack maps 0–100 back onto 20–100.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.ExportDialog.Converters
{
    public class SliderValueToQualityConverter : IValueConverter
    {
        private double _minQualityValue = 20;
        private double _maxQualityValue = 100;

        double _minInputValue = 0;
        double _maxInputValue = 100;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return map((double)value, _minQualityValue, _maxQualityValue, _minInputValue, _maxInputValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return map((double)value, _minInputValue, _maxInputValue, _minQualityValue, _maxQualityValue);
        }


        private double map(double value, double in_min, double in_max, double out_min, double out_max)
        {
            // E.g. Convert(60) = (60-20)*(100-0)/(100-20)+0 = 50, and ConvertBack(50) = 60; inputs
            // outside the range extrapolate and are not clamped.
            return (value - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
        }
    }
}
