/*
 * Exposes the structure filter's amount, softness and boost adjustments. Each is fetched by its
 * matching label from the base GetEffect on every read.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class Structure : FilterModel
    {

        public Structure(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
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
        public EffectModel Boost
        {
            get { return GetEffect("Boost"); }
        }


    }
}
