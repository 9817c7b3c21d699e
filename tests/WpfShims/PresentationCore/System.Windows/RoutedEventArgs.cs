// Test helper: stands in for WPF's RoutedEventArgs under Mono.
namespace System.Windows
{
    /// <summary>
    /// Data of a routed event; only named as a command parameter type by the tested code.
    /// </summary>
    public class RoutedEventArgs : EventArgs
    {
    }
}
