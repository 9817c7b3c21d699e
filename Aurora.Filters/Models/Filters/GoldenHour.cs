/*
 * Exposes the golden hour filter's two adjustments through label lookups in the base class.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class GoldenHour : FilterModel
    {
        public GoldenHour(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }

        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        /// <summary>
        /// The Saturation property reads the effect labelled Color correction.
        /// </summary>
        public EffectModel Saturation
        {
            get { return GetEffect("Color correction"); }
        }
      
    }
}
