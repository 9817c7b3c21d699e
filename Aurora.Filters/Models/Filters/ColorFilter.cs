/*
 * Exposes a color filter's five adjustments as properties. Each one is fetched by label from the
 * base FilterModel's GetEffect every time it is read.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class ColorFilter : FilterModel
    {
        public ColorFilter(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Temperature
        {
            get { return GetEffect("Temperature"); }
        }
        public EffectModel Tint
        {
            get { return GetEffect("Tint"); }
        }
        public EffectModel Saturation
        {
            get { return GetEffect("Saturation"); }
        }
        public EffectModel Vibrance
        {
            get { return GetEffect("Vibrance"); }
        }
        /// <summary>
        /// This label contains a space, so the property name and the lookup string differ.
        /// </summary>
        public EffectModel ColorContrast
        {
            get { return GetEffect("Color Contrast"); }
        }
    }
}
