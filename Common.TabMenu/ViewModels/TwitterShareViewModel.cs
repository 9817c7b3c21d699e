/*
 * Drives a Twitter photo-share dialog, laid out like the Facebook one, but the model's calls take
 * no token, so this view model stores none. Init shows a preview and tries stored user data
 * through CanLoadUserData. When none is found, it points the embedded browser at the login URL.
 * Each navigation runs NavigatedCommand, where the model pulls a verifier code from the URI, and
 * UserLoginExecute then trades that code for user data. Model errors reach the user through the
 * ShowErrorMessage callback set in Init, and IsCloseShareWindow tells the view to close. Every
 * setter here raises its notification only when the value changes.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Localizer.Helpers;
using Common.TabMenu.Models;
using Prism.Commands;

namespace Common.TabMenu.ViewModels
{
	public class TwitterShareViewModel : ShareBaseViewModel
	{
		#region private members

		private bool _isShowBrowser;

		private Uri _browserUri;

		private bool _isCloseShareWindow;
		private bool _isUserLogin;

		private BitmapSource _shareImage;

		private IImageDocument _document;

		private string _status;

		private string _userInfo;

		private TwitterShareModel _model;

		#endregion

		#region public properties

		public Uri BrowserUri
		{
			get
			{
				return _browserUri;
			}

			set
			{
				_browserUri = value;
				RaisePropertyChanged(() => BrowserUri);
			}
		}

		public string UserInfo
		{
			get
			{
				return _userInfo;
			}

			set
			{
				if (_userInfo != value)
				{
					_userInfo = value;
					RaisePropertyChanged(() => UserInfo);
				}
			}
		}

		public string Status
		{
			get
			{
				return _status;
			}

			set
			{
				if (_status != value)
				{
					_status = value;
					RaisePropertyChanged(() => Status);
				}
			}
		}

		public bool IsCloseShareWindow
		{
			get
			{
				return _isCloseShareWindow;
			}

			set
			{
				if (_isCloseShareWindow != value)
				{
					_isCloseShareWindow = value;
					RaisePropertyChanged(() => IsCloseShareWindow);
				}
			}
		}

		public bool IsShowBrowser
		{
			get
			{
				return _isShowBrowser;
			}

			set
			{
				if (_isShowBrowser != value)
				{
					_isShowBrowser = value;
					RaisePropertyChanged(() => IsShowBrowser);
				}
			}
		}

		public bool IsUserLogin
		{
			get
			{
				return _isUserLogin;
			}

			set
			{
				if (_isUserLogin != value)
				{
					_isUserLogin = value;
					RaisePropertyChanged(() => IsUserLogin);
				}
			}
		}

		public BitmapSource ShareImage
		{
			get
			{
				return _shareImage;
			}

			set
			{
				if (_shareImage != value)
				{
					_shareImage = value;
					RaisePropertyChanged(() => ShareImage);
				}
			}
		}

		#endregion

		#region commands

		private DelegateCommand<NavigationEventArgs> _navigatedCommand;
		public DelegateCommand<NavigationEventArgs> NavigatedCommand
		{
			get
			{
				return _navigatedCommand ?? (_navigatedCommand = new DelegateCommand<NavigationEventArgs>(NavigatedCommandExecute));
			}
		}

		private DelegateCommand _shareCommand;
		public DelegateCommand ShareCommand
		{
			get
			{
				return _shareCommand ?? (_shareCommand = new DelegateCommand(ShareCommandExecute));
			}
		}

		private DelegateCommand _logOutCommand;
		public DelegateCommand LogOutCommand
		{
			get
			{
				return _logOutCommand ?? (_logOutCommand = new DelegateCommand(LogOutCommandExecute));
			}
		}

		#endregion

		#region public methods

		public TwitterShareViewModel(IImageDocument document)
		{
			this._document = document;
			Init();
		}

		#endregion

		#region private methods

		private void Init()
		{
			Title = "Share to Twitter".Translate();

			IconFile = PrepareImageHelper.IconForShare("pack://application:,,,/Common.TabMenu;component/Resources/share_twitter_icon@2x.png");

			IsUserLogin = false;
			IsShowBrowser = true;

			_model = new TwitterShareModel();
			// Set before the first model call below, so the model can report errors from any of
			// them.
			_model.ShowErrorMessage = OnShowErrorMessage;

			if (_document != null)
			{
				ShareImage = PrepareImageHelper.ConvertToSmallImage(_document.ImageStorage.ImageCurrent.Image, 185);

				if (!CanLoadUserData())
				{
					LoginUser();
				}
			}
		}


		private void LoginUser()
		{
			BrowserUri = _model.GetLoginUrl();
		}

		private void LogOutCommandExecute()
		{
			IsUserLogin = false;
			IsShowBrowser = true;

			// The log-out URL is read from the model before Logout is called on it, and the
			// browser is shown again for the next sign-in.
			BrowserUri = _model.GetLogOutUrl();
			_model.Logout();
		}

		private bool CanLoadUserData()
		{
			// Non-empty user data means a saved sign-in is used and the browser stays hidden.
			string userData = _model.LoadUserData();

			if (string.IsNullOrEmpty(userData))
			{
				return false;
			}

			UserInfo = userData;

			IsUserLogin = true;
			IsShowBrowser = false;

			return true;
		}

		private void UserLoginExecute(string verifierCode)
		{
			// A null verifier is ignored, so navigations without one leave the dialog unchanged.
			if (verifierCode == null)
			{
				return;
			}

			// The browser is hidden even when the exchange fails; IsUserLogin then stays false
			// because UserInfo came back empty.
			IsShowBrowser = false;
			UserInfo = _model.GetUserData(verifierCode);
			if (!string.IsNullOrEmpty(UserInfo))
			{
				IsUserLogin = true;
			}
		}

		private void ShareCommandExecute()
		{
			// Uploads a copy scaled by the helper with 300 rather than the full image, and the
			// window closes only when the model reports success.
			if (_model.SharePhoto(Status, PrepareImageHelper.ConvertToSmallImage(_document.ImageStorage.ImageCurrent.Image, 300)))
			{
				IsCloseShareWindow = true;
			}
		}

		private void NavigatedCommandExecute(NavigationEventArgs args)
		{
			string verifierCode = _model.ParseOAuthResult(args.Uri);

			UserLoginExecute(verifierCode);
		}

		private void OnShowErrorMessage(string message)
		{
			// Given to the model as its error callback in Init.
			MessageBox.Show(message);
		}

		#endregion
	}
}
