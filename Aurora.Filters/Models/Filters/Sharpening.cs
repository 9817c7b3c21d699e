/*
 * Exposes the sharpening filter's amount, radius and masking adjustments. Each is fetched by
 * matching label from the base GetEffect on every read.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class Sharpening : FilterModel
    {
        public Sharpening(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Radius
        {
            get { return GetEffect("Radius"); }
        }
        public EffectModel Masking
        {
            get { return GetEffect("Masking"); }
        }

    }
}
