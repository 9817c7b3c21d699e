/*
 * View model bound by both about windows: it forwards the displayed strings to the model and
 * exposes three commands that open the website, open the acknowledgments PDF, or close the window
 * through a callback the view supplies.
 */
using Aurora.About.Models;
using Common.MVVM;
using Prism.Commands;
using System;

namespace Aurora.About.ViewModels
{
    internal class AboutWindowViewModel : ObservableItem
    {
        private AboutWindowModel _model;
        private Action _closeAction;
        private DelegateCommand _openEvderiaComCommand;
        private DelegateCommand _closeWindowCommand;
        private DelegateCommand _openAcknowledgmentsCommand;

        public string ProductVersion
        {
            get => _model.ProductVersion;
        }

        public string ActivationCode
        {
            get => _model.ActivationCode;
        }

        public string DevelopersList
        {
            // The model does not cache this, so each read of the property reads the embedded
            // resource again.
            get => _model.GetDevelopersList();
        }

        public AboutWindowViewModel(Action closeAction)
        {
            _closeAction = closeAction;
            _model = new AboutWindowModel();
        }

        private void OpenEvderiaCom()
        {
            _model.OpenURL("https://evderia.com/");
        }

        private void OpenAcknowledgments()
        {
            // A relative path, resolved against the process's current working directory.
            _model.OpenURL("Data\\Resources\\Acknowledgments.pdf");
        }

        private void CloseWindow()
        {
            // The callback is the owning window's Close; a null callback makes this a no-op.
            _closeAction?.Invoke();
        }

        /// <summary>
        /// Each command is created on first access and then reused, so bindings always get the same
        /// instance.
        /// </summary>
        public DelegateCommand OpenEvderiaComCommand => _openEvderiaComCommand ?? (_openEvderiaComCommand = new DelegateCommand(OpenEvderiaCom));
        public DelegateCommand CloseWindowCommand => _closeWindowCommand ?? (_closeWindowCommand = new DelegateCommand(CloseWindow));
        public DelegateCommand OpenAcknowledgmentsCommand => _openAcknowledgmentsCommand ?? (_openAcknowledgmentsCommand = new DelegateCommand(OpenAcknowledgments));
    }
}
