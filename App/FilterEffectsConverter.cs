using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Aurora.Filters.ViewModels.BaseEffects;

namespace Editor
{
    /// <summary>
    /// Lists the sliders of a filter view model: each filter exposes its effects as properties
    /// of its own, and no filter has a view of its own to show them.
    /// </summary>
    public class FilterEffectsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.GetType().GetProperties()
                .Where(property => typeof(SliderViewModel).IsAssignableFrom(property.PropertyType))
                .Select(property => property.GetValue(value))
                .Where(effect => effect != null)
                .ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
