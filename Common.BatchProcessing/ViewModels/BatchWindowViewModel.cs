/*
 * Backs the batch window's frame. It holds the header height, the title and the batch step view
 * model currently shown. It closes the batch through a mediator looked up once in the constructor.
 * Closing first lets the current step react through OnClose, then runs the shared CloseBatch
 * command.
 */
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.ViewModels.Base;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;
using Prism.Logging;

namespace Common.BatchProcessing.ViewModels {
	public class BatchWindowViewModel : ObservableItem {
		private BatchBaseViewModel _currentViewModel;
		private DelegateCommand _closeCommand;
		private string _title;
		/// <summary>
		/// Header height in pixels until a caller sets HeaderHeight.
		/// </summary>
		private int _headerHeight = 47;
		private ICommonCommandMediatorContainer _mediatorContainer;

		public BatchWindowViewModel() {
			_mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
		}

		public int HeaderHeight {
			get {
				return _headerHeight;
			}
			set {
				_headerHeight = value;
				RaisePropertyChanged(() => HeaderHeight);
			}
		}

		public BatchBaseViewModel CurrentViewModel {
			get {
				return _currentViewModel;
			}
			set {
				_currentViewModel = value;
				RaisePropertyChanged(() => CurrentViewModel);
			}
		}

		public string Title {
			get {
				return _title;
			}
			set {
				_title = value;
				RaisePropertyChanged(() => Title);
			}
		}

		public DelegateCommand CloseCommand {
			get {
				return _closeCommand ?? (_closeCommand = new DelegateCommand(Close));
			}
		}

		private void Close() {
			// No step may be set yet, so the null check lets the window close without one.
			if (_currentViewModel != null) {
				_currentViewModel.OnClose();
			}
			_mediatorContainer.BatchCommands.CloseBatch.Execute();
		}
	}
}
