// Test helper: stands in for WPF's UserControl under Mono.
namespace System.Windows.Controls
{
    /// <summary>
    /// Only named by the tested code (a handler's parameter type); no control is built under Mono.
    /// </summary>
    public class UserControl
    {
    }
}
