/*
 * Shows a running batch. StartProcessing hands the shared BatchData to ProcessingModel with a
 * preview size and two cancellation tokens. The model reports a processed count, which feeds the
 * "n of m" text. The Cancel command cancels one token, while closing the window cancels the other
 * and stops navigation. When processing ends, the step moves to Error with only the failed
 * brackets, or to Finish when none failed.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.ViewModels.Base;
using Common.Core.Containers;
using Common.Localizer.Helpers;

using Prism.Commands;

using System.Threading.Tasks;
using System.Linq;
using System.Threading;

namespace Common.BatchProcessing.ViewModels {
	public class ProcessingViewModel : BatchBaseViewModel {
		private BitmapSource _image;
		private ProcessingModel _model;
		private System.Drawing.Size _previewSize;

		private int _progressCurrent;
		private CancellationTokenSource _cancelTokenSource;
		private CancellationTokenSource _exitTokenSource;
		private bool _isFailed;
		private bool _isClosing;

		public DelegateCommand CancelOperationCommand {
			get {
				return _cancelOperationCommand ?? (_cancelOperationCommand = new DelegateCommand(Cancel));
			}
		}

		private DelegateCommand _cancelOperationCommand;

		public ProcessingViewModel(BatchData data) {
			this.Width = 700;
			this.Height = 56;

			this.IsShowHeader = true;

			_previewSize = new System.Drawing.Size(640, 364);

			// TaskScheduler.FromCurrentSynchronizationContext throws when there is no current
			// synchronization context, so this must be constructed on the UI thread. Progress
			// reports set ProgressCurrent.
			_model = new ProcessingModel(data, TaskScheduler.FromCurrentSynchronizationContext(), new Progress<int>((progress) => {
				this.ProgressCurrent = progress;
			}));
		}

		public BitmapSource Image {
			get {
				return _image;
			}
			set {
				_image = value;
				RaisePropertyChanged(() => Image);
			}
		}

		public int ProgressCurrent {
			get {
				return _progressCurrent;
			}
			set {
				_progressCurrent = value;
				RaisePropertyChanged(() => ProgressCurrent);
				// The Progress text is built from ProgressCurrent, so it is re-notified with it.
				RaisePropertyChanged(() => Progress);
			}
		}

		public bool IsFailed {
			get {
				return _isFailed;
			}
			set {
				_isFailed = value;
				RaisePropertyChanged(() => IsFailed);
			}
		}


		public int ProgressTotal {
			get {
				// Enumerates Brackets on each read, e.g. 5 brackets with 2 done gives "2 of 5
				// images processed".
				return _model.Data.Brackets.Count();
			}
		}

		public string Progress {
			get {
				return string.Format(TranslatorExtension.Translate("{0} of {1} images processed"), ProgressCurrent, ProgressTotal);
			}
		}

		public int PreviewHeight {
			get {
				return _previewSize.Height;
			}
		}

		public int PreviewWidth {
			get {
				return _previewSize.Width;
			}
		}

		public async void StartProcessing() {
			// Both token sources are recreated on each run, so Cancel and OnClose reach only the
			// latest run.
			_cancelTokenSource = new CancellationTokenSource();
			_exitTokenSource = new CancellationTokenSource();

			var failedBrackets = await _model.Process(_previewSize, _cancelTokenSource.Token, _exitTokenSource.Token);
			// After OnClose the result is dropped, so a closed window does not navigate.
			if (_isClosing) {
				return;
			}
			if (failedBrackets.Any()) {
				// The failed brackets replace the list, so the error step sees only those.
				_model.Data.Brackets = failedBrackets;
				NavgateTo(BatchNavigationEnum.Error, _model.Data);
			}
			else {
				NavgateTo(BatchNavigationEnum.Finish, _model.Data);
			}
		}

		public override bool IsRawDevelopApply {
			get {
				return false;
			}
		}

		public override void OnNavigateTo(BatchData data) {
			_model.Data = data;
		}

		public override void OnClose() {
			_isClosing = true;
			// A token from a CancellationTokenSource can always be canceled, so this in effect
			// checks that StartProcessing has run.
			if (_exitTokenSource != null && _exitTokenSource.Token.CanBeCanceled) {
				_exitTokenSource.Cancel();
			}
		}

		private void Cancel() {
			if (_cancelTokenSource != null && _cancelTokenSource.Token.CanBeCanceled) {
				_cancelTokenSource.Cancel();
			}
		}
	}
}
