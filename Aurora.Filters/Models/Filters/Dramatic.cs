/*
 * Exposes five effects of one filter by key on every read. LocalContrast is looked up as "Local
 * Contrast" with a space; the others use keys equal to their property names.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class Dramatic : FilterModel
    {
        public Dramatic(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        public EffectModel Amount => GetEffect("Amount");
        public EffectModel Contrast => GetEffect("Contrast");
        public EffectModel LocalContrast => GetEffect("Local Contrast");
        public EffectModel Brightness => GetEffect("Brightness");
        public EffectModel Saturation => GetEffect("Saturation");
    }
}
