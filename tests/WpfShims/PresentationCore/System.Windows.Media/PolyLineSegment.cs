// Test helper: stands in for WPF's PolyLineSegment under Mono.
using System.Collections.Generic;

namespace System.Windows.Media
{
    /// <summary>
    /// A line through points; no line is drawn under Mono.
    /// </summary>
    public sealed class PolyLineSegment : PathSegment
    {
        public PolyLineSegment(IEnumerable<Point> points, bool isStroked)
        {
        }
    }
}
