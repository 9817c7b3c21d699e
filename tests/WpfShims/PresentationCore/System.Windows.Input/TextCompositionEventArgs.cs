// Test helper: stands in for WPF's TextCompositionEventArgs under Mono.
namespace System.Windows.Input
{
    /// <summary>
    /// Typed text of a text input event; only named as a command parameter type by the tested code.
    /// </summary>
    public class TextCompositionEventArgs : RoutedEventArgs
    {
    }
}
