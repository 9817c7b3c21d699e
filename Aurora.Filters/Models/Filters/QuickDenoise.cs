/*
 * Exposes the quick denoise filter's amount, smooth and boost adjustments. Each is fetched by
 * matching label from the base GetEffect on every read.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class QuickDenoise : FilterModel
    {
        public QuickDenoise(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Smooth
        {
            get { return GetEffect("Smooth"); }
        }
        public EffectModel Boost
        {
            get { return GetEffect("Boost"); }
        }

    }
}
