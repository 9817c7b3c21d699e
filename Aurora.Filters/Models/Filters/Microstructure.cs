/*
 * Exposes the microstructure filter's amount and softness adjustments through label lookups in the
 * base GetEffect.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class Microstructure : FilterModel
    {

        public Microstructure(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Softness
        {
            get { return GetEffect("Softness"); }
        }
    }
}
