/*
 * Maps six effects of one contrast filter to properties, pairing each tone range with a balance
 * effect whose key starts with "Middle": Highlights with "MiddleH", Midtones with "MiddleM" and
 * Shadows with "MiddleS".
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class AdvancedContrast : FilterModel
    {
        public AdvancedContrast(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        public EffectModel Highlights => GetEffect("Highlights");
        public EffectModel BalanceHighlights => GetEffect("MiddleH");
        public EffectModel Midtones => GetEffect("Midtones");
        public EffectModel BalanceMidtones => GetEffect("MiddleM");
        public EffectModel Shadows => GetEffect("Shadows");
        public EffectModel BalanceShadows => GetEffect("MiddleS");
    }
}
