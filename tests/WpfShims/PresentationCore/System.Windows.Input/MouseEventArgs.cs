// Test helper: stands in for WPF's mouse event arguments under Mono.
namespace System.Windows.Input
{
    /// <summary>
    /// Data of a mouse event; only named as a command parameter type by the tested code.
    /// </summary>
    public class MouseEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// Data of a mouse button event; only named as a command parameter type by the tested code.
    /// </summary>
    public class MouseButtonEventArgs : MouseEventArgs
    {
    }

    /// <summary>
    /// Data of a mouse wheel event; only named as a command parameter type by the tested code.
    /// </summary>
    public class MouseWheelEventArgs : MouseEventArgs
    {
    }
}
