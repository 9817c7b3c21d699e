/*
 * Gives typed access to a BWConversion filter's effects. Unlike most sibling filters it derives
 * from FilterPresetModel rather than FilterModel, and each property fetches its effect through
 * GetEffect by key on every read.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class BWConversion : FilterPresetModel
    {
        public BWConversion(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        /// <summary>
        /// Per-hue saturation effects use an "s" key prefix, and the luminance effects below use
        /// "l", over the same six hues from red to violet.
        /// </summary>
        public EffectModel SaturationRed => GetEffect("sRed");
        public EffectModel SaturationYellow => GetEffect("sYellow");
        public EffectModel SaturationGreen => GetEffect("sGreen");
        public EffectModel SaturationCyan => GetEffect("sCyan");
        public EffectModel SaturationBlue => GetEffect("sBlue");
        public EffectModel SaturationViolet => GetEffect("sViolet");

        public EffectModel LuminanceRed => GetEffect("lRed");
        public EffectModel LuminanceYellow => GetEffect("lYellow");
        public EffectModel LuminanceGreen => GetEffect("lGreen");
        public EffectModel LuminanceCyan => GetEffect("lCyan");
        public EffectModel LuminanceBlue => GetEffect("lBlue");
        public EffectModel LuminanceViolet => GetEffect("lViolet");

        /// <summary>
        /// From here down, each key matches its property name exactly, unlike the prefixed per-hue
        /// keys above.
        /// </summary>
        public EffectModel Exposure => GetEffect("Exposure");

        public EffectModel Contrast => GetEffect("Contrast");
        public EffectModel Highlights => GetEffect("Highlights");
        public EffectModel Shadows => GetEffect("Shadows");
        public EffectModel Whites => GetEffect("Whites");
        public EffectModel Blacks => GetEffect("Blacks");
        public EffectModel Clarity => GetEffect("Clarity");

        public EffectModel Amount => GetEffect("Amount");
    }
}
