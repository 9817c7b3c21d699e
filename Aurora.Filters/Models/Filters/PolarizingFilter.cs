/*
 * Exposes the polarizing filter's single amount adjustment through a label lookup in the base
 * class.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class PolarizingFilter : FilterModel
    {
        public PolarizingFilter(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }

    }
}
