// Test helper: stands in for WPF's SolidColorBrush under Mono.
namespace System.Windows.Media
{
    /// <summary>
    /// Keeps its colour; no brush is drawn under Mono.
    /// </summary>
    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}
