/*
 * Contract for a dialog view model: Show fills it with text and button choices, and CloseRequest
 * reports the button result.
 */
using System;
using System.Windows;

namespace Common.MessageDialog.ViewModels
{
    public interface IMessageDialogViewModel
    {
        event EventHandler<MessageBoxResult> CloseRequest;

        void Show(string content, string caption = null, MessageBoxButton messageButtons = MessageBoxButton.OK,
            string okButtonText = null, string yesButtonText = null, string noButtonText = null, string cancelButtonText = null);
    }
}
