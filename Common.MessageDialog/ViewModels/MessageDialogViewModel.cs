/*
 * Holds the state a message dialog binds to: caption, content, which of the four buttons show and
 * their labels. The constructor resets everything to hidden buttons with default English labels.
 * Show then switches on the buttons for the requested MessageBoxButton and overrides any non-empty
 * labels. Each button command raises CloseRequest with its matching MessageBoxResult for the view
 * to close on.
 */
using Common.MVVM;
using Prism.Commands;
using System;
using System.Windows;

namespace Common.MessageDialog.ViewModels
{
    public class MessageDialogViewModel : ObservableItem, IMessageDialogViewModel
    {
        /// <summary>
        /// ResetDialog must run before any Show, since SetButtonVisibility only turns buttons on
        /// and SetButtonText only replaces labels when given one.
        /// </summary>
        public MessageDialogViewModel()
        {
            ResetDialog();
        }

        private bool _isOkButtonVisible;
        private bool _isYesButtonVisible;
        private bool _isNoButtonVisible;
        private bool _isCancelButtonVisible;

        private string _caption;
        private string _content;

        private string _okButtonText;
        private string _yesButtonText;
        private string _noButtonText;
        private string _cancelButtonText;

        private DelegateCommand _okButtonCommand;
        private DelegateCommand _yesButtonCommand;
        private DelegateCommand _noButtonCommand;
        private DelegateCommand _cancelButtonCommand;

        /// <summary>
        /// Raised by the four button commands with the chosen result; MessageDialogView closes
        /// itself in response.
        /// </summary>
        public event EventHandler<MessageBoxResult> CloseRequest;

        /// <summary>
        /// Each setter stores the value and raises PropertyChanged with no equality check here, so
        /// assigning the same value still notifies bindings.
        /// </summary>
        public bool IsOkButtonVisible
        {
            get
            {
                return _isOkButtonVisible;
            }
            set
            {
                _isOkButtonVisible = value;
                RaisePropertyChanged(() => IsOkButtonVisible);
            }
        }
        public bool IsYesButtonVisible
        {
            get
            {
                return _isYesButtonVisible;
            }
            set
            {
                _isYesButtonVisible = value;
                RaisePropertyChanged(() => IsYesButtonVisible);
            }
        }
        public bool IsNoButtonVisible
        {
            get
            {
                return _isNoButtonVisible;
            }
            set
            {
                _isNoButtonVisible = value;
                RaisePropertyChanged(() => IsNoButtonVisible);
            }
        }
        public bool IsCancelButtonVisible
        {
            get
            {
                return _isCancelButtonVisible;
            }
            set
            {
                _isCancelButtonVisible = value;
                RaisePropertyChanged(() => IsCancelButtonVisible);
            }
        }

        /// <summary>
        /// May be null, since Show passes its optional caption argument through unchanged.
        /// </summary>
        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                _caption = value;
                RaisePropertyChanged(() => Caption);
            }
        }
        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
                RaisePropertyChanged(() => Content);
            }
        }

        public string OkButtonText
        {
            get
            {
                return _okButtonText;
            }
            set
            {
                _okButtonText = value;
                RaisePropertyChanged(() => OkButtonText);
            }
        }
        public string YesButtonText
        {
            get
            {
                return _yesButtonText;
            }
            set
            {
                _yesButtonText = value;
                RaisePropertyChanged(() => YesButtonText);
            }
        }
        public string NoButtonText
        {
            get
            {
                return _noButtonText;
            }
            set
            {
                _noButtonText = value;
                RaisePropertyChanged(() => NoButtonText);
            }
        }
        public string CancelButtonText
        {
            get
            {
                return _cancelButtonText;
            }
            set
            {
                _cancelButtonText = value;
                RaisePropertyChanged(() => CancelButtonText);
            }
        }

        /// <summary>
        /// Commands are created on first read and cached, so bindings get the same instance each
        /// time; none is given a CanExecute predicate, so each stays enabled.
        /// </summary>
        public DelegateCommand OkButtonCommand { get { return _okButtonCommand ?? (_okButtonCommand = new DelegateCommand(OkButtonCommandExecute)); } }
        public DelegateCommand YesButtonCommand { get { return _yesButtonCommand ?? (_yesButtonCommand = new DelegateCommand(YesButtonCommandExecute)); } }
        public DelegateCommand NoButtonCommand { get { return _noButtonCommand ?? (_noButtonCommand = new DelegateCommand(NoButtonCommandExecute)); } }
        public DelegateCommand CancelButtonCommand { get { return _cancelButtonCommand ?? (_cancelButtonCommand = new DelegateCommand(CancelButtonCommandExecute)); } }

        /// <summary>
        /// Caption and content are set before the buttons; example: Show("Save?", "Title",
        /// MessageBoxButton.YesNoCancel, yesButtonText: "Save") shows Yes, No and Cancel labelled
        /// "Save", "No" and "Cancel", while OK stays hidden.
        /// </summary>
        public void Show(string content, string caption = null, MessageBoxButton messageButtons = MessageBoxButton.OK,
            string okButtonText = null, string yesButtonText = null, string noButtonText = null, string cancelButtonText = null)
        {
            Caption = caption;
            Content = content;

            SetButtonVisibility(messageButtons);
            SetButtonText(okButtonText, yesButtonText, noButtonText, cancelButtonText);
        }

        private void SetButtonVisibility(MessageBoxButton messageButtons)
        {
            // A MessageBoxButton value outside these four cases matches nothing and leaves every
            // button hidden.
            switch (messageButtons)
            {
                case MessageBoxButton.OK:
                    IsOkButtonVisible = true;
                    break;
                case MessageBoxButton.OKCancel:
                    IsOkButtonVisible = true;
                    IsCancelButtonVisible = true;
                    break;
                case MessageBoxButton.YesNo:
                    IsYesButtonVisible = true;
                    IsNoButtonVisible = true;
                    break;
                case MessageBoxButton.YesNoCancel:
                    IsYesButtonVisible = true;
                    IsNoButtonVisible = true;
                    IsCancelButtonVisible = true;
                    break;
            }
        }

        /// <summary>
        /// A null or empty argument keeps the current label, so "" cannot blank a button; starting
        /// from ResetDialog's defaults, SetButtonText(null, "Save") gives the labels OK, Save, No
        /// and Cancel.
        /// </summary>
        private void SetButtonText(string okButtonText = null, string yesButtonText = null, string noButtonText = null, string cancelButtonText = null)
        {
            OkButtonText = string.IsNullOrEmpty(okButtonText) ? OkButtonText : okButtonText;
            YesButtonText = string.IsNullOrEmpty(yesButtonText) ? YesButtonText : yesButtonText;
            NoButtonText = string.IsNullOrEmpty(noButtonText) ? NoButtonText : noButtonText;
            CancelButtonText = string.IsNullOrEmpty(cancelButtonText) ? CancelButtonText : cancelButtonText;
        }

        /// <summary>
        /// Hides all four buttons and restores the labels OK, Yes, No and Cancel; called only from
        /// the constructor.
        /// </summary>
        private void ResetDialog()
        {
            IsCancelButtonVisible = false;
            IsNoButtonVisible = false;
            IsYesButtonVisible = false;
            IsOkButtonVisible = false;

            OkButtonText = "OK";
            YesButtonText = "Yes";
            NoButtonText = "No";
            CancelButtonText = "Cancel";
        }

        /// <summary>
        /// Each button command maps to one MessageBoxResult (OK, Yes, No or Cancel) and only raises
        /// the event; closing is left to the subscriber.
        /// </summary>
        private void OkButtonCommandExecute()
        {
            RaiseCloseRequest(MessageBoxResult.OK);
        }
        private void YesButtonCommandExecute()
        {
            RaiseCloseRequest(MessageBoxResult.Yes);
        }
        private void NoButtonCommandExecute()
        {
            RaiseCloseRequest(MessageBoxResult.No);
        }
        private void CancelButtonCommandExecute()
        {
            RaiseCloseRequest(MessageBoxResult.Cancel);
        }

        /// <summary>
        /// With no subscriber the null-conditional invoke does nothing, so nothing closes the
        /// dialog.
        /// </summary>
        private void RaiseCloseRequest(MessageBoxResult dialogResult)
        {
            CloseRequest?.Invoke(this, dialogResult);
        }
    }
}
