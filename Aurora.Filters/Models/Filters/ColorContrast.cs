/*
 * Exposes four effects by key. The key for ColorContrastEffect contains a space, "Color Contrast",
 * and the property carries an Effect suffix because C# forbids a member named like its enclosing
 * type.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class ColorContrast : FilterModel
    {
        public ColorContrast(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        public EffectModel Hue => GetEffect("Hue");
        public EffectModel ColorContrastEffect => GetEffect("Color Contrast");
        public EffectModel Brightness => GetEffect("Brightness");
        public EffectModel Contrast => GetEffect("Contrast");
    }
}
