/*
 * Exposes a high key filter's seven adjustments as properties. Each is resolved by label through
 * the base GetEffect on every read.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class HighKey : FilterModel
    {
        public HighKey(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Glow
        {
            get { return GetEffect("Glow"); }
        }
        /// <summary>
        /// The standard and dynamic modes are separate effects with their own labels. Both labels
        /// contain spaces, so the property names do not match the lookup strings.
        /// </summary>
        public EffectModel StandardHighKey
        {
            get { return GetEffect("Standard High Key"); }
        }
        public EffectModel DynamicHighKey
        {
            get { return GetEffect("Dynamic High Key"); }
        }
        public EffectModel Saturation
        {
            get { return GetEffect("Saturation"); }
        }
        public EffectModel Blacks
        {
            get { return GetEffect("Blacks"); }
        }
        public EffectModel Contrast
        {
            get { return GetEffect("Contrast"); }
        }
    }
}
