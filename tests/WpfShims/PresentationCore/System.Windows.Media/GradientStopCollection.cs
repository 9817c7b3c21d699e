// Test helper: stands in for WPF's GradientStopCollection under Mono.
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
    /// <summary>
    /// The stops of a gradient, in the order they are added.
    /// </summary>
    public sealed class GradientStopCollection : Collection<GradientStop>
    {
    }
}
