/*
 * Lists the named commands: history and view actions, preset application, per-setting resets
 * including eight numbered hue, saturation and luminance channels, channel mode switches, mask
 * tools with their apply steps, and zoom and crop controls.
 */
namespace Common.Loupedeck.Enums
{
    internal enum LoupedeckCommands
    {
        /// <summary>
        /// Undefined comes first, so an unset value, the enum default of zero, means no command.
        /// </summary>
        Undefined,
        Undo,
        Redo,
        Export,
        FullScreen,

        /// <summary>
        /// Used to apply preset
        /// </summary>
        ApplyDevelopPreset,

        /// <summary>
        /// Used to apply Preset group
        /// </summary>
        ApplyPresetGroup,

        BeforeAfter,

        ResetContrast,
        ResetExposure,
        ResetShadows,
        ResetWhites,
        ResetBlacks,
        ResetVibrance,
        ResetTint,
        ResetTemperature,
        ResetSaturation,
        ResetHighlights,
        ResetClarity,

        //Hue
        ResetColorHue1,
        ResetColorHue2,
        ResetColorHue3,
        ResetColorHue4,
        ResetColorHue5,
        ResetColorHue6,
        ResetColorHue7,
        ResetColorHue8,


        //Sat
        ResetColorSat1,
        ResetColorSat2,
        ResetColorSat3,
        ResetColorSat4,
        ResetColorSat5,
        ResetColorSat6,
        ResetColorSat7,
        ResetColorSat8,


        //Lum
        ResetColorLum1,
        ResetColorLum2,
        ResetColorLum3,
        ResetColorLum4,
        ResetColorLum5,
        ResetColorLum6,
        ResetColorLum7,
        ResetColorLum8,



        ModeHue,
        ModeLuminance,
        ModeSaturation,

        ResetColorContrast,
        /// <summary>
        /// Each mask tool has a separate apply command that follows it.
        /// </summary>
        Brush,
        BrushApply,

        GradientMask,
        GradientApply,

        RadialMask,
        RadialApply,


        ResetPolarizing,
        ResetHDRDenoise,

        ZoomIn,
        ZoomOut,
        ChangeZoomMode,
        Crop,
        ApplyCrop,
        ResetCropSize
    }
}
