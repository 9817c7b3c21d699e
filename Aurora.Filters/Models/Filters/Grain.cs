/*
 * Exposes the grain filter's amount, size and roughness adjustments. Each getter asks the base
 * GetEffect for the effect with the matching label, so no effect is cached here.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class Grain : FilterModel
    {
        public Grain(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Size
        {
            get { return GetEffect("Size"); }
        }
        public EffectModel Roughness
        {
            get { return GetEffect("Roughness"); }
        }
    }
}
