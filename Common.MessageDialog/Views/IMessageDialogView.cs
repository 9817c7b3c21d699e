/*
 * Contract for the dialog window: MessageDialogBox sets Owner and WindowStartupLocation, calls
 * Show, and reads the chosen MessageBoxResult from MessageDialogClosed.
 */
using System;
using System.Windows;

namespace Common.MessageDialog.Views
{
    public interface IMessageDialogView
    {
        Window Owner { get; set; }

        WindowStartupLocation WindowStartupLocation { get; set; }

        event EventHandler<MessageBoxResult> MessageDialogClosed;

        void Show(string content, string caption = null, MessageBoxButton messageButtons = MessageBoxButton.OK,
            string okButtonText = null, string yesButtonText = null, string noButtonText = null, string cancelButtonText = null);
    }
}
