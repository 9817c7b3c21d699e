/*
 * Exposes the brightness and contrast effects of one filter as properties that call the base
 * GetEffect, with keys equal to their names, on every read.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class BrightnessContrast : FilterModel
    {
        public BrightnessContrast(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        public EffectModel Brightness => GetEffect("Brightness");
        public EffectModel Contrast => GetEffect("Contrast");
    }
}
