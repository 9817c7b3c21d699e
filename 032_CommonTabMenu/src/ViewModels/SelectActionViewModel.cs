using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.TabMenu.Models;
using Prism.Commands;
using Prism.Events;

namespace Common.TabMenu.ViewModels
{
	/// <summary>
	/// Share popup: sends the current image to Facebook, Twitter or by e-mail.
	/// </summary>
	public class SelectActionViewModel : ObservableItem
	{
		#region private members

		private IImageDocument _document;
		private DelegateCommand _facebookShareCommand;
		private DelegateCommand _twitterShareCommand;
		private DelegateCommand _mailShareCommand;
		private ShareBaseViewModel _shareViewModel;

		#endregion

		#region public methods

		public SelectActionViewModel()
		{
			// Holds only a weak reference to the handler; the view keeps this view model alive as
			// its DataContext.
			EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, false);
		}

		#endregion

		#region public properties

		/// <summary>
		/// View model of the share window that was opened last.
		/// </summary>
		public ShareBaseViewModel ShareViewModel
		{
			get => _shareViewModel;
			set
			{
				if (_shareViewModel != value)
				{
					_shareViewModel = value;
					RaisePropertyChanged(() => ShareViewModel);
				}
			}
		}

		public DelegateCommand FacebookShareCommand => _facebookShareCommand ?? (_facebookShareCommand = new DelegateCommand(() => ShareViewModel = new FacebookShareViewModel(_document)));

		public DelegateCommand TwitterShareCommand => _twitterShareCommand ?? (_twitterShareCommand = new DelegateCommand(() => ShareViewModel = new TwitterShareViewModel(_document)));

		public DelegateCommand MailShareCommand => _mailShareCommand ?? (_mailShareCommand = new DelegateCommand(() => new EmailShareModel().ShareImage(_document)));

		#endregion

		#region private methods

		private void OnNewDocumentCreated(IImageDocument document)
		{
			_document = document;
		}

		#endregion
	}
}
