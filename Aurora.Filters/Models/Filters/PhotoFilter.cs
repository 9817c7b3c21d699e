/*
 * Exposes the photo filter's amount, hue, saturation and luminosity-preserving adjustments. Each
 * is resolved by a label identical to its property name through the base GetEffect.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class PhotoFilter : FilterModel
    {
        public PhotoFilter(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Hue
        {
            get { return GetEffect("Hue"); }
        }
        public EffectModel Saturation
        {
            get { return GetEffect("Saturation"); }
        }
        public EffectModel PreserveLuminosity
        {
            get { return GetEffect("PreserveLuminosity"); }
        }

    }
}
