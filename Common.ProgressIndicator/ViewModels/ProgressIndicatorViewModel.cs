/*
 * Exposes ProgressIndicatorModel state as bindable properties for the progress views. Each
 * instance creates and holds its own model, so every view model subscribes to the progress events
 * separately. Each progress update copies the flags and message, then fills the current value,
 * total and display text, either as a percentage of 100 or as a count. Every setter raises
 * PropertyChanged even when the value is unchanged. The cancel command forwards to the model.
 */
using Common.Infrastructure.DataModels;
using Common.MVVM;
using Common.ProgressIndicator.Models;
using Prism.Commands;
using System;

namespace Common.ProgressIndicator.ViewModels
{
    class ProgressIndicatorViewModel : ObservableItem
    {
        private ProgressIndicatorModel _model;

        private bool _isVisible;
        private bool _isIndeterminate;
        private string _message;
        private string _progress;
        private int _progressCurrent;
        private int _progressTotal;
        private bool _isProgressPercent;
        private bool _isCancelPossible;

        /// <summary>
        /// Created lazily on the first read of CancelOperationCommand and reused after that.
        /// </summary>
        private DelegateCommand _cancelOperationCommand;

        /// <summary>
        /// Is visible
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }

        /// <summary>
        /// Is indeterminate
        /// </summary>
        public bool IsIndeterminate
        {
            get { return _isIndeterminate; }
            set
            {
                _isIndeterminate = value;
                RaisePropertyChanged(() => IsIndeterminate);
            }
        }

        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        /// <summary>
        /// Progress - string
        /// </summary>
        public string Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                RaisePropertyChanged(() => Progress);
            }
        }

        /// <summary>
        /// ProgressCurrent
        /// </summary>
        public int ProgressCurrent
        {
            get { return _progressCurrent; }
            set
            {
                _progressCurrent = value;
                RaisePropertyChanged(() => ProgressCurrent);
            }
        }

        /// <summary>
        /// ProgressTotal
        /// </summary>
        public int ProgressTotal
        {
            get { return _progressTotal; }
            set
            {
                _progressTotal = value;
                RaisePropertyChanged(() => ProgressTotal);
            }
        }

        /// <summary>
        /// Is Progress as percent
        /// </summary>
        public bool IsProgressPercent
        {
            get { return _isProgressPercent; }
            set
            {
                _isProgressPercent = value;
                RaisePropertyChanged(() => IsProgressPercent);
            }
        }

        /// <summary>
        /// Is cancel possible
        /// </summary>
        public bool IsCancelPossible
        {
            get { return _isCancelPossible; }
            set
            {
                _isCancelPossible = value;
                RaisePropertyChanged(() => IsCancelPossible);
            }
        }

        /// <summary>
        /// Cancel operation - command
        /// </summary>
        public DelegateCommand CancelOperationCommand
        {
            get { return _cancelOperationCommand ?? (_cancelOperationCommand = new DelegateCommand(CancelOperationCommandExecute)); }
        }

        public ProgressIndicatorViewModel()
        {
            Init();
        }

        private void Init()
        {
            // This field is the only reference to the model shown here. Because the model
            // subscribes weakly, the field is what keeps the model receiving events for as long as
            // this view model lives.
            _model = new ProgressIndicatorModel();
            _model.IsVisibleChanged += OnIsVisibleChanged;
            _model.ProgressChanged += OnProgressChanged;
        }

        private void CancelOperationCommandExecute()
        {
            _model.RequestCancelOperation();
        }

        /// <summary>
        /// The model subscribes with ThreadOption.UIThread, so this handler runs on the UI thread
        /// and the setters below are safe to bind to.
        /// </summary>
        private void OnProgressChanged(ProgressInfo progressInfo)
        {
            // The flags are set before the branch below, because the branch reads
            // IsProgressPercent as just assigned from the payload.
            IsIndeterminate = progressInfo.IsIndeterminate;
            IsCancelPossible = progressInfo.IsCancelPossible;
            IsProgressPercent = progressInfo.IsProgressPercent;
            Message = progressInfo.Message;

            if (IsProgressPercent)
            {
                // Both the integer and the text round to the nearest value, with midpoints going
                // to the even neighbour. So 67.4 gives 67 and "67%", and 42.5 gives 42 and "42%".
                // The value is not clamped, so 150 gives 150 against a total of 100.
                ProgressCurrent = Convert.ToInt32(progressInfo.ProgressPercent);
                ProgressTotal = 100;
                Progress = Math.Round(progressInfo.ProgressPercent, 0) +"%";
            }
            else
            {
                ProgressCurrent = progressInfo.ProgressCurrent;
                ProgressTotal = progressInfo.ProgressTotal;
                // With current 3 and total 10 the text is "3/10". A total of zero or less gives
                // empty text, so nothing like "3/0" is shown.
                Progress = ProgressTotal > 0 ? ProgressCurrent + ("/") + ProgressTotal  : string.Empty;
            }

        }

        /// <summary>
        /// Only visibility changes here. On hide, message and progress values keep their last
        /// update until the next ShowProgress overwrites them.
        /// </summary>
        private void OnIsVisibleChanged(bool isVisible)
        {
            IsVisible = isVisible;
        }

    }


}
