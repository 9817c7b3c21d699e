/*
 * Exposes the image radiance filter's six adjustments. Each is fetched by label from the base
 * GetEffect whenever its property is read.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class ImageRadiance : FilterModel
    {
        public ImageRadiance(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Smoothness
        {
            get { return GetEffect("Smoothness"); }
        }
        public EffectModel Brightness
        {
            get { return GetEffect("Brightness"); }
        }
        /// <summary>
        /// This getter reads the effect labelled Shadows Repair. It is the only one here whose
        /// label differs from its property name.
        /// </summary>
        public EffectModel Shadows
        {
            get { return GetEffect("Shadows Repair"); }
        }
        public EffectModel Vividness
        {
            get { return GetEffect("Vividness"); }
        }
        public EffectModel Warmth
        {
            get { return GetEffect("Warmth"); }
        }
    }
}
