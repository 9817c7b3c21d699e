/*
 * Converts a bound list of filter view models to a bool: true only when the value is an
 * ObservableCollection<BaseFilterViewModel> with at least one item. Null, an empty list or any
 * other type gives false.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using Aurora.Filters.ViewModels;

namespace Aurora.Filters.Converters
{
    public class ListCountToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ObservableCollection<BaseFilterViewModel> lst)
            {
                if (lst.Count > 0)
                    return true;
            }
            else
                return false;

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing makes the binding leave its source unchanged, so this converter
            // works one way only.
            return Binding.DoNothing;
        }
    }
}
