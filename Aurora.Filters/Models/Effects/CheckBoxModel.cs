/*
 * Hands the parent filter and effect data to EffectModel and adds nothing else.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Effects
{
    internal class CheckBoxModel : EffectModel
    {
        public CheckBoxModel(FilterModel filter, IEffectDTO effect) : base(filter, effect)
        {
        }
    }
}
