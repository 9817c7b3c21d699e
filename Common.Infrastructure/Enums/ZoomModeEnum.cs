/*
 * Zoom modes. NotSelected and ZoomIn both evaluate to 2, because each follows an alias whose value
 * is 1.
 */
namespace Common.Infrastructure.Enums
{
    public enum ZoomModeEnum
    {
        Fit,
        Zoom100,
        FitToScreen = Fit,
        MakeToFit = Fit,
        ZoomOfImageSize = Zoom100,
        Manual = Zoom100,
        NotSelected,
        Scale = Zoom100,
        ZoomIn,
    }
}
