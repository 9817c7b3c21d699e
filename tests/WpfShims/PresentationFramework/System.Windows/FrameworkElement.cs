// Test helper: stands in for WPF's FrameworkElement under Mono.
namespace System.Windows
{
    /// <summary>
    /// Only named by the tested code (a field's type); no element is built under Mono.
    /// </summary>
    public class FrameworkElement
    {
    }
}
