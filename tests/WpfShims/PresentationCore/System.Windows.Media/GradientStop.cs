// Test helper: stands in for WPF's GradientStop under Mono.
namespace System.Windows.Media
{
    /// <summary>
    /// A colour at an offset of a gradient.
    /// </summary>
    public sealed class GradientStop
    {
        public GradientStop()
        {
        }

        public GradientStop(Color color, double offset)
        {
            Color = color;
            Offset = offset;
        }

        public Color Color { get; set; }

        public double Offset { get; set; }
    }
}
