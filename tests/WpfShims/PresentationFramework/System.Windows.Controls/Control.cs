// Test helper: stands in for WPF's Control under Mono.
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Only the input and render methods that the tested code's controls override, so that their
    /// types load; no control is built under Mono.
    /// </summary>
    public class Control : FrameworkElement
    {
        protected virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
        }

        protected virtual void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
        }

        protected virtual void OnMouseMove(MouseEventArgs e)
        {
        }

        protected virtual void OnRender(DrawingContext drawingContext)
        {
        }
    }
}
