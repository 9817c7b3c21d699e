/*
 * Exposes the soft focus filter's type, amount and brightness adjustments. Each is resolved
 * through the base GetEffect by a label that matches its property name on every read.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class SoftFocus : FilterModel
    {
        public SoftFocus(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }

        public EffectModel SoftFocusType
        {
            get { return GetEffect("SoftFocusType"); }
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Brightness
        {
            get { return GetEffect("Brightness"); }
        }
    }
}
