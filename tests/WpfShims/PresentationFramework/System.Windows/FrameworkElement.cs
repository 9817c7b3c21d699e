// Test helper: stands in for WPF's FrameworkElement under Mono.
namespace System.Windows
{
    /// <summary>
    /// Only named by the tested code (fields of the image view's view models); no element is
    /// built under Mono.
    /// </summary>
    public class FrameworkElement
    {
    }
}
