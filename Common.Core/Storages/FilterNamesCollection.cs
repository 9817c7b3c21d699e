/*
 * Translates between the Filters enum and the engine's effect name strings, in both directions,
 * through one static dictionary. Going from filter to name is a hash lookup on the key, with the
 * enum member name as a fallback. Going from name to filter scans the values and takes the first
 * pair that matches. The table is filled once when the type is first used, and the methods shown
 * here only read it, so they need no particular call order. A name that round-trips cleanly must
 * be both present and unique among the values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Enums;

namespace Common.Core.Storages
{
    using Filters = Common.Infrastructure.Enums.Filters;
    /// <summary>
    /// Extension methods have to be declared in a non-generic static class, which is why this class
    /// is static. All members share the _data table. A duplicate key in the initializer would make
    /// Dictionary.Add throw while the type initializes, so the first call to any member would fail
    /// with a TypeInitializationException. For the reverse lookup, a null input name never matches,
    /// because Equals(null) on a string value returns false, so it yields default(Filters).
    /// </summary>
    public static class FilterNamesCollection
    {
        #region Public methods
        /// <summary>
        /// Maps an engine effect name back to its filter type by a linear scan over the table.
        /// </summary>
        public static Filters ToFilterNamesEnum(this string value)
        {
            // The lookup is exact and case-sensitive. An unknown name returns default(Filters),
            // the enum's zero value, not an error. Each engine name must appear once, because the
            // first match in enumeration order wins.
            return _data.FirstOrDefault(item => item.Value.Equals(value)).Key;
        }

        /// <summary>
        /// This extension is never picked for value.ToString(), because the instance method
        /// Enum.ToString wins overload resolution. It only runs when called as
        /// FilterNamesCollection.ToString(value).
        /// </summary>
        public static string ToString(this Filters value)
        {
            // Delegating here keeps this overload and ToFiltersName returning the same text. For
            // example, Filters.Dehaze gives "DehazeEffectAdjustmentLayer" through either entry
            // point, and Filters.ClarityLayer gives "ClarityLayer" because that mapped name equals
            // the member name.
            return value.ToFiltersName();
        }

        /// <summary>
        /// Returns the engine effect name for a filter type. Unmapped types fall back to the enum
        /// member name.
        /// </summary>
        public static string ToFiltersName(this Filters value)
        {
            // TryGetValue sets this to null when the key is absent, but that null is never
            // returned, because the fallback branch below runs instead.
            string itemValue;
            // A hit returns the mapped engine name, so Filters.HDRadRadiance gives
            // "HDRBasicAdjustmentLayer", and feeding that string to ToFilterNamesEnum gives
            // Filters.HDRadRadiance back. A miss falls through to Enum.ToString. That returns the
            // member name for a defined member, or the digits for a number with no named member.
            // Such fallback text only round-trips if some table entry happens to have that exact
            // value; otherwise the reverse lookup yields default(Filters). When adding a filter,
            // add its entry here if the engine name differs from the member name.
            if (_data.TryGetValue(value, out itemValue))
                return itemValue;

            // This is an instance call on the enum, so it does not recurse into the extension
            // above.
            return value.ToString();
        }
        #endregion

        #region Data
        /// <summary>
        /// Filter type to engine effect name. Many names differ from the enum member, for example
        /// Vignette maps to "LensVignetteAdjustmentLayer". Values should stay unique so the reverse
        /// lookup in ToFilterNamesEnum can resolve them.
        /// </summary>
        private static Dictionary<Filters, string> _data = new Dictionary<Filters, string>()
        {
            { Filters.DevelopAdjustmentLayer, "DevelopAdjustmentLayer"},
            { Filters.RawDevelopAdjustmentSubLayer, "RawDevelopAdjustmentSubLayer"},
            { Filters.BlacksWhitesEffect, "BlacksWhitesEffect"},
            { Filters.HDRadRadiance, "HDRBasicAdjustmentLayer"},
            { Filters.HDRBarsToEyesRadiance, "HDRBasicFirstAdjustmentLayer"},
            { Filters.AdjustableGraduatedAdjustmentLayer, "AdjustableGraduatedAdjustmentLayer"},
            { Filters.ProContrastAdjustmentLayer, "ProContrastAdjustmentLayer"},
            { Filters.BiColorAdjustmentLayer, "BiColorAdjustmentLayer"},
            { Filters.BrightnessContrastAdjustmentLayer, "BrightnessContrastAdjustmentLayer"},
            { Filters.BWConversionEffectAdjustmentLayer, "BWConversionEffectAdjustmentLayer"},
            { Filters.ChannelMixerAdjustmentLayer, "ChannelMixerAdjustmentLayer"},
            { Filters.ClarityLayer, "ClarityLayer"},
            { Filters.ColorBalanceAdjustmentLayer, "ColorBalanceAdjustmentLayer"},
            { Filters.ColorAdjustmentLayer, "ColorAdjustmentLayer"},
            { Filters.ContrastColorRangeAdjustmentLayer, "ContrastColorRangeAdjustmentLayer"},
            { Filters.WhiteBalanceAdjustmentLayer, "WhiteBalanceAdjustmentLayer"},
            { Filters.CrossProcessingAdjustmentLayer, "CrossProcessingAdjustmentLayer"},
            { Filters.CurveLayer, "CurveLayer"},
            { Filters.DetailsAdjustmentLayer, "DetailsAdjustmentLayer" },
            { Filters.DenoiseLaplacianEffect, "DenoiseLaplacianEffect" },
            { Filters.DodgeAndBurnAdjustmentLayer, "DodgeBurnAdjustmentLayer" },
            { Filters.Dehaze, "DehazeEffectAdjustmentLayer"},
            { Filters.DenoiseColorAdjustmentLayer, "DenoiseColorEffect"},
            { Filters.DenoiseCoarseAdjustmentLayer, "DenoiseCoarseEffect"},
            { Filters.DenoiseDetailsAdjustmentLayer, "DenoiseDetailsEffect"},
            { Filters.DenoiseAdjustmentLayer, "DenoiseEffect"},
            { Filters.DenoiseStructureAdjustmentLayer, "DenoiseStructureEffect"},
            { Filters.DEVELOPAdjustmentLayer, "DEVELOPAdjustmentLayer"},
            { Filters.BleachBypassAdjustmentLayer, "ComplexBleachAdjustmentLayer"},
            { Filters.ExposureAdjustmentLayer, "ExposureAdjustmentLayer"},
            { Filters.HDRDynamicAdjustmentLayer, "DynamicContrastAdjustmentLayer"},
            { Filters.FogFilterAdjustmentLayer, "FogFilterAdjustmentLayer"},
            { Filters.FoliageAdjustmentLayer, "FoliageEnhanceAdjustmentLayer"},
            { Filters.WarmSkylightAdjustmentLayer, "WarmSkylightEffectAdjustmentLayer"},
            { Filters.GrainNewAdjustmentLayer, "GrainNewAdjustmentLayer"},
            { Filters.HighKeyAdjustmentLayer, "HighKeyAdjustmentLayer"},
            { Filters.HDRToneMappingAdjustmentLayer, "HDRToneMappingAdjustmentLayer"},
            { Filters.HDRToneLayer, "HDRToneLayer" },
            { Filters.HDRColorAdjustmentLayer, "HDRColorAdjustmentLayer" },
            { Filters.HDRStructureAdjustmentLayer, "HDRStructureLayer" },
            { Filters.HDRDetailsAdjustmentLayer, "HDRDetailsAdjustmentLayer" },
            { Filters.HighlightsShadowsAdjustmentLayer, "HighlightsShadowsAdjustmentLayer"},
            { Filters.ColorFilterAdjustmentLayer, "ColorFilterAdjustmentLayer"},
            { Filters.HMSFilterEffectAdjustmentLayer, "HMSFilterEffect"},
            { Filters.HistogramEqualizationAdjustmentLayer, "HistogramEqualizationAdjustmentLayer"},
            { Filters.BarsToEyesRadianceAdjustmentLayer, "ImageRadianceAdjustmentLayer"},
            { Filters.DevelopAdjustmentSubLayer, "DevelopAdjustmentSubLayer" },
            { Filters.ClarityLayerSubLayer, "ClarityLayerSubLayer" },
            { Filters.BlacksWhitesEffectSubLayer, "BlacksWhitesEffectSubLayer" },
            { Filters.LensCorrectionSubLayer, "LensCorrectionAdjustmentSubLayer" },
            { Filters.LensCorrectionFilterAdjustmentLayer, "LensCorrectionAdjustmentLayer" },
            { Filters.Vignette, "LensVignetteAdjustmentLayer" },
            { Filters.HDRDetailAdjustmentLayer, "HDRDetailLayer"},
            { Filters.NoiselessEffectAdjustmentLayer, "NoiselessEffectAdjustmentLayer"},
            { Filters.OrtonEffectAdjustmentLayer, "OrtonEffectAdjustmentLayer"},
            { Filters.PhotoFilterAdjustmentLayer, "PhotoFilterAdjustmentLayer"},
            { Filters.Polarize, "PolarizeAdjustmentLayer"},
            { Filters.QuickDenoiseAdjustmentLayer, "QuickDenoiseAdjustmentLayer"},
            { Filters.RemoveColorCastAdjustmentLayer, "RemoveColorCastAdjustmentLayer"},
            { Filters.VibranceAdjustmentLayer, "VibranceAdjustmentLayer"},
            { Filters.MicroSharpnessAdjustmentLayer, "MicroSharpnessAdjustmentLayer"},
            { Filters.SmoothArea, "SmoothAreaEffect"},
            { Filters.SoftFocusFilterAdjustmentLayer, "SoftFocusFilterAdjustmentLayer"},
            { Filters.GlowAdjustmentLayer, "GlowAdjustmentLayer" },
            { Filters.SplitWarmthAdjustmentLayer, "SplitWarmthAdjustmentLayer"},
            { Filters.ColorToningAdjustmentLayer, "ColorToningAdjustmentLayer" },
            { Filters.StructureAdjustmentLayer, "StructureAdjustmentLayer"},
            { Filters.StructureLayer, "StructureLayer" },
            { Filters.StructureLayerColor, "StructureNewAdjustmentLayer"},
            { Filters.TextureOverlayAdjustmentLayer, "TextureOverlayAdjustmentLayer"},
            { Filters.ToneLayer, "ToneLayer"},
            { Filters.TopAndBottomLightingAdjustmentLayer, "TopAndBottomLightingAdjustmentLayer"},
            { Filters.DodgeAndBurnOverlayAdjustmentLayer,"DodgeBurnOverlayLayer" },
            { Filters.DodgeAndBurnBlackAdjustmentLayer, "DodgeBurnBlackLayer" },
            { Filters.DodgeAndBurnWhiteAdjustmentLayer, "DodgeBurnWhiteLayer" },
            { Filters.RawDevelopmentDodgeAndBurn, "RawDevelopmentDodgeAndBurn" },
            { Filters.RawDevelopmentBlackImage, "RawDevelopmentBlackImage" },
            { Filters.RawDevelopmentWhiteImage, "RawDevelopmentWhiteImage" },
            { Filters.Exposure, "ExposureEffectAdjustmentLayer" },
            { Filters.VignetteAdjustmentLayer, "VignetteAdjustmentLayer"},
            { Filters.ContrastAdjustmentLayer, "ContrastAdjustmentLayer" },
            { Filters.ClarityAdjustmentLayer, "ClarityAdjustmentLayer" },
            { Filters.DynBrightnessHDRAdjustmentLayer, "DynBrightnessEffectHDRAdjustmentLayer" },
            { Filters.HighlightsHDRAdjustmentLayer, "HighlightsEffectHDRAdjustmentLayer" },
            { Filters.BlackWhiteAdjustmentLayer, "BlackWhiteEffectAdjustmentLayer" },
            { Filters.ClarityNewAdjustmentLayer, "ClarityNewAdjustmentLayer"},
            { Filters.MIPLLUTMappingAdjustmentLayer, "LUTMappingEffect"},
            { Filters.BrillianceWarmthAdjustmentLayer, "BrillianceWarmthEffect"},
            { Filters.MIPLHueShiftEffectAdjustmentLayer, "HueShiftEffect"},
            { Filters.FadeEffectAdjustmentLayer, "FadeEffect"},
            { Filters.MIPLSunLightRaysAdjustmentLayer, "SunLightRaysAdjustmentLayer"}
        };
        #endregion
    }
}
