namespace Common.Filters.Helpers
{
    /// <summary>
    /// A colour as hue in degrees (0-360) and saturation and lightness as percentages (0-100), the
    /// ranges ColorsHelper converts to and from.
    /// </summary>
    public class ColorHSL
    {
        public double Hue { get; set; }
        public double Saturation { get; set; }
        public double Lightness { get; set; }
    }
}
