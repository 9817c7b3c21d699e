// Test helper: stands in for WPF's Brush under Mono.
namespace System.Windows.Media
{
    /// <summary>
    /// The base of the brushes; no brush is drawn under Mono.
    /// </summary>
    public abstract class Brush
    {
    }
}
