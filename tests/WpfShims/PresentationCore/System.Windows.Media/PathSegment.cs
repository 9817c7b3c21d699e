// Test helper: stands in for WPF's PathSegment under Mono.
namespace System.Windows.Media
{
    /// <summary>
    /// The base of the segments of a path; no path is drawn under Mono.
    /// </summary>
    public abstract class PathSegment
    {
    }
}
