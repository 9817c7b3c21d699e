/*
 * Exposes two effects by key, EffectType (itself read as an EffectModel) and Amount, both fetched
 * from the base FilterModel on every read.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class CrossProcessing : FilterModel
    {
        public CrossProcessing(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        public EffectModel EffectType => GetEffect("EffectType");
        public EffectModel Amount => GetEffect("Amount");
    }
}
