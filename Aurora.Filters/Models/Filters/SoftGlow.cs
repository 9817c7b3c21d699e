/*
 * Exposes the soft glow filter's four adjustments. Each is fetched from the base GetEffect by a
 * label string on every read, so the string passed, not the property name, decides which effect
 * comes back.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class SoftGlow : FilterModel
    {
        public SoftGlow(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Smoothness
        {
            get { return GetEffect("Brightness"); }
        }
        public EffectModel Brightness
        {
            get { return GetEffect("Smoothness"); }
        }
        public EffectModel Warmth
        {
            get { return GetEffect("Warmth"); }
        }
    }
}
