/*
 * Exposes the saturation and vibrance adjustments, each resolved by its exact label through the
 * base GetEffect.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class SaturationVibrance : FilterModel
    {
        public SaturationVibrance(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Saturation
        {
            get { return GetEffect("Saturation"); }
        }
        public EffectModel Vibrance
        {
            get { return GetEffect("Vibrance"); }
        }
    }
}
