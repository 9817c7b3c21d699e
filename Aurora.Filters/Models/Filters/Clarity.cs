/*
 * Wraps a filter with one effect. Amount fetches the key "Clarity", not "Amount", through the base
 * GetEffect.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class Clarity : FilterModel
    {
        public Clarity(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        public EffectModel Amount => GetEffect("Clarity");
    }
}
