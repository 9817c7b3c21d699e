/*
 * Translates numbered color-channel effect names into short channel names and sorts effect names
 * into groups. GetEffectName looks a name up in the static _effects table and passes unknown names
 * through unchanged. Its result suits IsHueEffect, IsSaturationEffect and IsLuminanceEffect, which
 * compare against mapped values such as hRed or sMagenta rather than keys like ColorHue1. The only
 * state is that dictionary, filled once when the type initializes and afterwards only read.
 */
using System.Collections.Generic;


namespace Common.Loupedeck.Dictionaries
{
    internal class EffectsMapping
    {
        /// <summary>
        /// Given string effectName returns mapped value
        /// </summary>
        public static string GetEffectName(string effectName)
        {
            // An unknown name, for example Exposure, comes back as it is instead of throwing;
            // matching is case-sensitive, and a null name makes ContainsKey throw
            // ArgumentNullException.
            if (!_effects.ContainsKey(effectName))
            {
                return effectName;
            }

            return _effects[effectName];
        }

        /// <summary>
        ///  Check if effectName is associated with HUE group
        /// </summary>

        public static bool IsHueEffect(string effectName)
        {
            // Checks mapped names, so GetEffectName("ColorHue3") yields hYellow and passes here,
            // while the raw ColorHue3 returns false.
            return effectName == "hRed" || effectName == "hOrange" ||
                effectName == "hYellow" || effectName == "hGreen" ||
                effectName == "hAqua" || effectName == "hBlue" ||
                effectName == "hPurple" || effectName == "hMagenta";
        }

        /// <summary>
        ///  Check if effectName is associated with Setting effect Sat channels
        /// </summary>

        public static bool IsSaturationEffect(string effectName)
        {
            // Same check for the s-prefixed names that ColorSat1 to ColorSat8 map to.
            return effectName == "sRed" || effectName == "sOrange" ||
                effectName == "sYellow" || effectName == "sGreen" ||
                effectName == "sAqua" || effectName == "sBlue" ||
                effectName == "sPurple" || effectName == "sMagenta";
        }

        /// <summary>
        ///  Check if effectName is associated with Setting effect Luminance channels
        /// </summary>

        public static bool IsLuminanceEffect(string effectName)
        {
            // Same check for the l-prefixed names that ColorLum1 to ColorLum8 map to.
            return effectName == "lRed" || effectName == "lOrange" ||
                effectName == "lYellow" || effectName == "lGreen" ||
                effectName == "lAqua" || effectName == "lBlue" ||
                effectName == "lPurple" || effectName == "lMagenta";
        }


        /// <summary>
        /// Polarizing and HDRDenoise have no entry in _effects, so GetEffectName returns them
        /// unchanged and these exact comparisons still match.
        /// </summary>
        public static bool IsPolarizingEffect(string effectName)
        {
            return effectName == "Polarizing";
        }

        public static bool IsHDRDenoiseEffect(string effectName)
        {
            return effectName == "HDRDenoise";
        }





        /// <summary>
        /// Within the Hue, Sat and Lum groups, index 1 to 8 maps in order to red, orange, yellow,
        /// green, aqua, blue, purple and magenta; ColorContrast maps to a display name containing a
        /// space, which none of the Is methods test.
        /// </summary>
        private static Dictionary<string, string> _effects = new Dictionary<string, string>() {
                    { "ColorHue1", "hRed" },
                    { "ColorHue2", "hOrange" },
                    { "ColorHue3", "hYellow" },
                    { "ColorHue4", "hGreen" },
                    { "ColorHue5", "hAqua" },
                    { "ColorHue6", "hBlue" },
                    { "ColorHue7", "hPurple" },
                    { "ColorHue8", "hMagenta" },
                    { "ColorSat1", "sRed" },
                    { "ColorSat2", "sOrange" },
                    { "ColorSat3", "sYellow" },
                    { "ColorSat4", "sGreen" },
                    { "ColorSat5", "sAqua" },
                    { "ColorSat6", "sBlue" },
                    { "ColorSat7", "sPurple" },
                    { "ColorSat8", "sMagenta" },
                    {"ColorLum1", "lRed"},
                    {"ColorLum2", "lOrange" },
                    {"ColorLum3", "lYellow" },
                    {"ColorLum4", "lGreen" },
                    {"ColorLum5", "lAqua" },
                    {"ColorLum6", "lBlue" },
                    {"ColorLum7", "lPurple" },
                    {"ColorLum8", "lMagenta" },
                    {"ColorContrast", "Color Contrast" },
            };
    }
}
