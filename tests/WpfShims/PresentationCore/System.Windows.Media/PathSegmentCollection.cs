// Test helper: stands in for WPF's PathSegmentCollection under Mono.
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
    /// <summary>
    /// The segments of a path, in the order they are added.
    /// </summary>
    public sealed class PathSegmentCollection : Collection<PathSegment>
    {
    }
}
