/*
 * Exposes the foliage enhancer's two adjustments through label lookups in the base GetEffect.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class FoliageEnhancer : FilterModel
    {

        public FoliageEnhancer(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        /// <summary>
        /// The Hue property reads the effect labelled Shift.
        /// </summary>
        public EffectModel Hue
        {
            get { return GetEffect("Shift"); }
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }


     
    }
}
