/*
 * Names the device layouts, which LoupedeckLayoutData writes in JSON by name.
 */
namespace Common.Loupedeck.Enums
{
    internal enum LoupedeckLayouts
    {
        Main,
        Crop,
        Brush,
        Radial,
        Gradient,
        Transit
    }
}
