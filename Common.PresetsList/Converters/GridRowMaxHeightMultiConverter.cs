/*
 * Works out a grid row's maximum height by taking the first bound value, usually the available
 * height, and subtracting every other bound value from it. With no values it returns infinity.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.PresetsList.Converters
{
    public class GridRowMaxHeightMultiConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 1)
            {
                return double.PositiveInfinity;
            }
            var min = (double)values[0];
            // An infinite first value (unbounded space) is passed through unchanged, because
            // subtracting from it would not change it.
            if( values.Length == 1 || double.IsInfinity(min))
            {
                return min;
            }
            // Example: values [500, 120, 80] give 500 − 120 − 80 = 300.
            for(int i=1;i < values.Length; i++)
            {
                min -= (double)values[i];
            }
            return min;
        }
        /// <summary>
        /// Returns the incoming value as a single-element array and does not split it back into its
        /// parts.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { value };
        }
    }
}
