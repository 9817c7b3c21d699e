/*
 * Exposes an HSL filter's 24 adjustments, which are hue, saturation and luminance for each of
 * eight color ranges, as label lookups through the base GetEffect. Every label is a one-letter
 * prefix, h, s or l, followed by the color name, so HueRed reads hRed and LuminanceBlue reads
 * lBlue. The three Set*Visible methods invoke the matching Action field, so callers can ask
 * whatever is attached to show that group of sliders.
 */
using Common.Core.Interfaces.Filters;
using System;

namespace Aurora.Filters.Models.Filters
{
    public class HSL : FilterModel
    {
        /// <summary>
        /// These are plain public Action fields, not events, so any holder can invoke or replace
        /// them directly. Assigning with = instead of += drops any handler attached earlier.
        /// </summary>
        public Action HSLSetHueVisible;
        public Action HSLSetSaturationVisible;
        public Action HSLSetLuminanceVisible;

        public HSL(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        /// <summary>
        /// The eight hue getters use the h prefix, in the color order red, orange, yellow, green,
        /// aqua, blue, purple, magenta.
        /// </summary>
        public EffectModel HueRed
        {
            get { return GetEffect("hRed"); }
        }
        public EffectModel HueOrange
        {
            get { return GetEffect("hOrange"); }
        }
        public EffectModel HueYellow
        {
            get { return GetEffect("hYellow"); }
        }
        public EffectModel HueGreen
        {
            get { return GetEffect("hGreen"); }
        }
        public EffectModel HueAqua
        {
            get { return GetEffect("hAqua"); }
        }
        public EffectModel HueBlue
        {
            get { return GetEffect("hBlue"); }
        }
        public EffectModel HuePurple
        {
            get { return GetEffect("hPurple"); }
        }
        public EffectModel HueMagenta
        {
            get { return GetEffect("hMagenta"); }
        }
        /// <summary>
        /// The saturation getters use the s prefix and the same color order as the hue group.
        /// </summary>
        public EffectModel SaturationRed
        {
            get { return GetEffect("sRed"); }
        }
        public EffectModel SaturationOrange
        {
            get { return GetEffect("sOrange"); }
        }
        public EffectModel SaturationYellow
        {
            get { return GetEffect("sYellow"); }
        }
        public EffectModel SaturationGreen
        {
            get { return GetEffect("sGreen"); }
        }
        public EffectModel SaturationAqua
        {
            get { return GetEffect("sAqua"); }
        }
        public EffectModel SaturationBlue
        {
            get { return GetEffect("sBlue"); }
        }
        public EffectModel SaturationPurple
        {
            get { return GetEffect("sPurple"); }
        }
        public EffectModel SaturationMagenta
        {
            get { return GetEffect("sMagenta"); }
        }
        /// <summary>
        /// The luminance getters use the l prefix and the same color order.
        /// </summary>
        public EffectModel LuminanceRed
        {
            get { return GetEffect("lRed"); }
        }
        public EffectModel LuminanceOrange
        {
            get { return GetEffect("lOrange"); }
        }
        public EffectModel LuminanceYellow
        {
            get { return GetEffect("lYellow"); }
        }
        public EffectModel LuminanceGreen
        {
            get { return GetEffect("lGreen"); }
        }
        public EffectModel LuminanceAqua
        {
            get { return GetEffect("lAqua"); }
        }
        public EffectModel LuminanceBlue
        {
            get { return GetEffect("lBlue"); }
        }
        public EffectModel LuminancePurple
        {
            get { return GetEffect("lPurple"); }
        }
        public EffectModel LuminanceMagenta
        {
            get { return GetEffect("lMagenta"); }
        }
        
        public void SetHueVisible()
        {
            // The null-conditional invoke makes this a no-op when no handler is attached. The same
            // holds for the two methods below.
            HSLSetHueVisible?.Invoke();
        }

        public void SetSaturationVisible()
        {
            HSLSetSaturationVisible?.Invoke();
        }

        public void SetLuminanceVisible()
        {
            HSLSetLuminanceVisible?.Invoke();
        }
    }
}
