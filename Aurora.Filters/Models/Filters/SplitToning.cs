/*
 * Exposes the split toning filter's amount, per-range hue and saturation, and balance adjustments.
 * Each is looked up through the base GetEffect by a label identical to its property name.
 * Highlights and shadows each get their own hue and saturation effect, and a single Balance effect
 * sits alongside them.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class SplitToning : FilterModel
    {
        public SplitToning(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel HighlightsHue
        {
            get { return GetEffect("HighlightsHue"); }
        }
        public EffectModel HighlightsSaturation
        {
            get { return GetEffect("HighlightsSaturation"); }
        }
        public EffectModel ShadowsHue
        {
            get { return GetEffect("ShadowsHue"); }
        }
        public EffectModel ShadowsSaturation
        {
            get { return GetEffect("ShadowsSaturation"); }
        }
        public EffectModel Balance
        {
            get { return GetEffect("Balance"); }
        }

    }
}
