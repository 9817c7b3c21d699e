using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Events.ShareEvents;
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
			// The toolbar's share modes ask for the same shares by event.
			EventContainer.EventInstance.EventAggregator.GetEvent<ShareByEmail>().Subscribe(_ => MailShareCommand.Execute(), ThreadOption.UIThread, false);
			EventContainer.EventInstance.EventAggregator.GetEvent<ShareToTwitter>().Subscribe(_ => TwitterShareCommand.Execute(), ThreadOption.UIThread, false);
			EventContainer.EventInstance.EventAggregator.GetEvent<ShareToFacebook>().Subscribe(_ => FacebookShareCommand.Execute(), ThreadOption.UIThread, false);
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
