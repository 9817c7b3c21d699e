namespace Cropping.Enums
{
    /// <summary>
    /// The application the crop control is drawn for; it sets the look of the grid lines.
    /// </summary>
    public enum AppIDEnum
    {
        Aurora,
        Luminar
    }
}
