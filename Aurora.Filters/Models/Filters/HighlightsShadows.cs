/*
 * Exposes the highlights and shadows adjustments, each fetched by its exact label from the base
 * GetEffect.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class HighlightsShadows : FilterModel
    {
        public HighlightsShadows(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }

        public EffectModel Highlights
        {
            get { return GetEffect("Highlights"); }
        }
        public EffectModel Shadows
        {
            get { return GetEffect("Shadows"); }
        }
    }
}
