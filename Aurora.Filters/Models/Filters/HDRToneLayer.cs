/*
 * Exposes four tone adjustments: highlights, shadows, whites and blacks. Each is resolved by its
 * exact label through the base GetEffect whenever the property is read.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class HDRToneLayer : FilterModel
    {
        public HDRToneLayer(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Highlights
        {
            get { return GetEffect("Highlights"); }
        }
        public EffectModel Shadows
        {
            get { return GetEffect("Shadows"); }
        }
        public EffectModel Whites
        {
            get { return GetEffect("Whites"); }
        }
        public EffectModel Blacks
        {
            get { return GetEffect("Blacks"); }
        }
        
    }
}
