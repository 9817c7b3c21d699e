/*
 * Exposes the split color warmth filter's two adjustments through label lookups in the base class.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class SplitColorWarmth : FilterModel
    {
        public SplitColorWarmth(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }

        /// <summary>
        /// These labels contain spaces, unlike their property names.
        /// </summary>
        public EffectModel WarmColors
        {
            get { return GetEffect("Warm Colors"); }
        }

        public EffectModel CoolColors
        {
            get { return GetEffect("Cool Colors"); }
        }

    }
}
