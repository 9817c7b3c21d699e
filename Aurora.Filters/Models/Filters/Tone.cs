/*
 * Exposes seven tone adjustments, each resolved by label through the base GetEffect whenever its
 * property is read. Unlike HDRBasic, this class derives directly from FilterModel, so it has no
 * white balance effects or preset hooks.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class Tone : FilterModel
    {
        public Tone(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Exposure
        {
            get { return GetEffect("Exposure"); }
        }
        public EffectModel Contrast
        {
            get { return GetEffect("Contrast"); }
        }
        /// <summary>
        /// This label contains a space, so the property name and the lookup string differ.
        /// </summary>
        public EffectModel SmartTone
        {
            get { return GetEffect("Smart Tone"); }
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
