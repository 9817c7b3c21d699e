// Test helper: stands in for WPF's Grid under Mono.
namespace System.Windows.Controls
{
    /// <summary>
    /// Only named by the tested code (a view's field type); no view is built under Mono.
    /// </summary>
    public class Grid
    {
    }
}
