// Test helper: stands in for WPF's DrawingContext under Mono.
namespace System.Windows.Media
{
    /// <summary>
    /// Only named by the tested code (a render method's parameter type); nothing is drawn under Mono.
    /// </summary>
    public abstract class DrawingContext
    {
    }
}
