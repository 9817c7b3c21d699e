/*
 * Exposes one filter with a single effect, Amount, fetched by key from the base FilterModel on
 * every read.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class Dehaze : FilterModel
    {
        public Dehaze(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        public EffectModel Amount => GetEffect("Amount");
    }
}
