/*
 * WPF window that shows the message dialog modally. It makes its own view model its DataContext,
 * passes Show arguments to it, then blocks in ShowDialog. A button command's CloseRequest stores
 * the result and closes the window, and OnViewClosed passes that result out through
 * MessageDialogClosed.
 */
using Common.MessageDialog.ViewModels;
using System;
using System.Windows;
using System.Windows.Input;

namespace Common.MessageDialog.Views
{
    public partial class MessageDialogView : Window, IMessageDialogView
    {
        private readonly IMessageDialogViewModel _messageDialogViewModel;
        /// <summary>
        /// Stays MessageBoxResult.None, the default, when the window closes without a button
        /// command, so that is what MessageDialogClosed reports then.
        /// </summary>
        private MessageBoxResult _messageDialogResult;

        public event EventHandler<MessageBoxResult> MessageDialogClosed;

        public MessageDialogView()
        {
            this.InitializeComponent();

            _messageDialogViewModel = new MessageDialogViewModel();
            _messageDialogViewModel.CloseRequest += OnCloseRequestEvent;

            this.DataContext = _messageDialogViewModel;
        }

        public void Show(string content, string caption = null, MessageBoxButton messageButtons = MessageBoxButton.OK,
            string okButtonText = null, string yesButtonText = null, string noButtonText = null, string cancelButtonText = null)
        {
            _messageDialogViewModel.Show(content, caption, messageButtons, okButtonText, yesButtonText, noButtonText, cancelButtonText);

            ShowMessageDialog();
        }

        private void ShowMessageDialog()
        {
            try
            {
                Window mainWindow = Application.Current.MainWindow;

                // A visible main window overrides any Owner set earlier; a missing Application or
                // null MainWindow throws here, and the catch keeps whatever Owner and startup
                // location were already set.
                if (mainWindow.IsVisible)
                {
                    Owner = mainWindow;
                }

                if (Owner != null)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }
            catch(Exception)
            {

            }
            
            ShowDialog();
        }

        private void OnCloseRequestEvent(object sender, MessageBoxResult e)
        {
            // Stored before Close so the value is in place when OnViewClosed reports it.
            _messageDialogResult = e;
            Close();
        }

        private void OnViewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OnViewClosed(object sender, EventArgs e)
        {
            MessageDialogClosed?.Invoke(this, _messageDialogResult);
        }

    }
}
