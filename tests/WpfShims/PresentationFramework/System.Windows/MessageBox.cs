// Test helper: stands in for WPF's MessageBox under Mono.
namespace System.Windows
{
    /// <summary>
    /// No window can open under Mono: the text goes to the error output, and the only button, OK,
    /// is the answer.
    /// </summary>
    public sealed class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            Console.Error.WriteLine("MessageBox {0}: {1}", caption, messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
