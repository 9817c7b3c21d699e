/*
 * Only hands the parent filter and effect data to the EffectModel base, which holds all state and
 * behavior.
 */
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Filters.Helpers;
using Common.Filters.Interfaces;

namespace Aurora.Filters.Models.Effects
{
    public class SliderModel : EffectModel
    {
        public SliderModel(FilterModel filter, IEffectDTO effect) : base(filter, effect)
        {
        }
    }
}
