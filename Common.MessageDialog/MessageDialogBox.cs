/*
 * Shows a modal message dialog and returns the chosen MessageBoxResult. Each Show call builds a
 * fresh view, hooks a static close handler, picks an owner, then blocks in the view's Show until
 * the handler has stored the result.
 */
using Common.MessageDialog.Views;
using System;
using System.Windows;

namespace Common.MessageDialog
{
    public class MessageDialogBox
    {
        [ThreadStatic]
        private static IMessageDialogView _dialogView;
        /// <summary>
        /// Set by OnMessageDialogClosed and read by Show after the modal view returns.
        /// </summary>
        private static MessageBoxResult _dialogResult;

        [STAThread]
        public static MessageBoxResult Show(string content, string caption = null, MessageBoxButton messageButtons = MessageBoxButton.OK,
            string okButtonText = null, string yesButtonText = null, string noButtonText = null, string cancelButtonText = null)
        {
            InitializeDialog();

            _dialogView.Show(content, caption, messageButtons, okButtonText, yesButtonText, noButtonText, cancelButtonText);

            return _dialogResult;
        }

        private static void InitializeDialog()
        {
            _dialogView = new MessageDialogView();
            _dialogView.MessageDialogClosed += OnMessageDialogClosed;

            try
            {
                // Any exception, such as no current Application, is swallowed and leaves the
                // dialog unowned; the view's ShowMessageDialog later sets owner and startup
                // location again.
                if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
                {
                    _dialogView.Owner = Application.Current.MainWindow;
                    _dialogView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    _dialogView.WindowStartupLocation = WindowStartupLocation.Manual;
                }
            }
            catch(Exception)
            {

            }
        }

        private static void OnMessageDialogClosed(object sender, MessageBoxResult e)
        {
            _dialogResult = e;
        }
    }
}
