/*
 * Exposes five detail-enhancement effects fetched by key on every read. The three detail sizes use
 * keys such as "Overall_Small_Detail", while HighlightsProtection and Masking use keys equal to
 * their names.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class DetailsEnhancer : FilterModel
    {
        public DetailsEnhancer(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        public EffectModel SmallDetails => GetEffect("Overall_Small_Detail");
        public EffectModel MediumDetails => GetEffect("Overall_Medium_Detail");
        public EffectModel LargeDetails => GetEffect("Overall_Large_Detail");
        public EffectModel HighlightsProtection => GetEffect("HighlightsProtection");
        public EffectModel Masking => GetEffect("Masking");
    }
}
