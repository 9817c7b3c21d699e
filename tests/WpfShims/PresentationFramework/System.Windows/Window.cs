// Test helper: stands in for WPF's Window under Mono.
namespace System.Windows
{
    /// <summary>
    /// No window opens under Mono: a dialog that the tested code shows is handed to the test,
    /// which answers it as the user would.
    /// </summary>
    public class Window : FrameworkElement
    {
        /// <summary>
        /// Raised by ShowDialog with the dialog shown.
        /// </summary>
        public static event Action<Window> DialogShown;

        public Window Owner { get; set; }

        public bool IsClosed { get; private set; }

        public bool? ShowDialog()
        {
            DialogShown?.Invoke(this);
            return null;
        }

        public void Close()
        {
            IsClosed = true;
        }
    }
}
