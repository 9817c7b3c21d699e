// Test helper: stands in for WPF's GradientBrush under Mono.
namespace System.Windows.Media
{
    /// <summary>
    /// Keeps its gradient stops; no brush is drawn under Mono.
    /// </summary>
    public abstract class GradientBrush : Brush
    {
        public GradientStopCollection GradientStops { get; set; } = new GradientStopCollection();
    }
}
