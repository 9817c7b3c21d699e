using System;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;

namespace Common.FileSaveDialog.ViewModels
{
    /// <summary>
    /// Asks whether to save a document with unsaved changes before the application closes. Save
    /// runs the shared Save command and then the shared Close command again, which closes only once
    /// nothing is left unsaved (a cancelled or failed save asks again); Don't Save runs the close
    /// callback, Cancel keeps the application open.
    /// </summary>
    public class FileSaveDialogViewModel : ObservableItem
    {
        private readonly string _documentName;
        private readonly Action _close;

        private DelegateCommand _saveCommand;
        private DelegateCommand _dontSaveCommand;
        private DelegateCommand _cancelCommand;

        /// <summary>
        /// Raised when the dialog has been answered and its window should close.
        /// </summary>
        public event Action RequestClose;

        public FileSaveDialogViewModel(string documentName, Action close)
        {
            _documentName = documentName;
            _close = close;
        }

        public string Message
        {
            get { return string.Format("Do you want to save the changes made to \"{0}\"?".Translate(), _documentName); }
        }

        public DelegateCommand SaveCommand
        {
            get { return _saveCommand ?? (_saveCommand = new DelegateCommand(SaveCommandExecute)); }
        }

        public DelegateCommand DontSaveCommand
        {
            get { return _dontSaveCommand ?? (_dontSaveCommand = new DelegateCommand(DontSaveCommandExecute)); }
        }

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(() => RequestClose?.Invoke())); }
        }

        private void SaveCommandExecute()
        {
            RequestClose?.Invoke();
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Save.Execute();
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.Execute();
        }

        private void DontSaveCommandExecute()
        {
            RequestClose?.Invoke();
            _close?.Invoke();
        }
    }
}
