// Test helper: stands in for WPF's LinearGradientBrush under Mono.
namespace System.Windows.Media
{
    /// <summary>
    /// A gradient along a line; no brush is drawn under Mono.
    /// </summary>
    public sealed class LinearGradientBrush : GradientBrush
    {
    }
}
