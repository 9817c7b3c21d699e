/*
 * Turns a preset name "0" through "5" into a SolidColorBrush of a fixed hex color, one color per
 * name. Any other input gives a red brush, including null, an unknown string or a non-string.
 * ConvertBack does nothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Common.Filters.Converters
{
    public class BwPresetNameToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color? color;
            // The "as string" cast turns a non-string value into null, so an int 3, for example,
            // falls to the default branch rather than matching "3".
            switch (value as string)
            {
                case "0":
                    color = (Color?)ColorConverter.ConvertFromString("#FFFFFF");
                    break;
                case "1":
                    color = (Color?)ColorConverter.ConvertFromString("#C87B7A");
                    break;
                case "2":
                    color = (Color?)ColorConverter.ConvertFromString("#BC8D56");
                    break;
                case "3":
                    color = (Color?)ColorConverter.ConvertFromString("#BDB15B");
                    break;
                case "4":
                    color = (Color?)ColorConverter.ConvertFromString("#82A76E");
                    break;
                case "5":
                    color = (Color?)ColorConverter.ConvertFromString("#87AAC4");
                    break;
                default:
                    color = null;
                    break;
            }
            // The red fallback means every input produces a brush; the converter never returns
            // null.
            return new SolidColorBrush(color ?? Colors.Red);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
