/*
 * Exposes a filter with one effect, Boost, fetched from the base FilterModel by the key "Boost" on
 * every read.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class DynamicContrast : FilterModel
    {
        public DynamicContrast(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        public EffectModel Boost => GetEffect("Boost");
    }
}
