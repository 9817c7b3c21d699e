/*
 * Extends the white balance container with HDR tone, clarity, vignette and distortion adjustments,
 * and inherits Temperature, Tint and the picker toggle from it. Each getter resolves its effect by
 * label through GetEffect. GetPresetEffects is not overridden here, so the inherited preset still
 * covers only Temperature and Tint.
 */
using Aurora.Filters.Models.Effects;
using Aurora.Filters.Models.Factories;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class HDRBasic : WhiteBalanceContainer
    {
        public HDRBasic(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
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
        public EffectModel Clarity
        {
            get { return GetEffect("Clarity"); }
        }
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
        /// <summary>
        /// Unlike the other getters, this pair passes MIPLLensVignetteEffect to GetEffect as a
        /// second argument alongside the label.
        /// </summary>
        public EffectModel AmountDeVignetting
        {
            get { return GetEffect("Amount", "MIPLLensVignetteEffect"); }
        }


        public EffectModel Midpoint
        {
            get { return GetEffect("Midpoint", "MIPLLensVignetteEffect"); }
        }

        /// <summary>
        /// AmountCorrection reads the effect labelled Distortion.
        /// </summary>
        public EffectModel AmountCorrection
        {
            get { return GetEffect("Distortion"); }
        }
    }
}
