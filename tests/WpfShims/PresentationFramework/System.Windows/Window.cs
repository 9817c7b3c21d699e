// Test helper: stands in for WPF's Window under Mono.
namespace System.Windows
{
    /// <summary>
    /// Only named by the tested code (a command parameter type); no window opens under Mono.
    /// </summary>
    public class Window
    {
    }
}
