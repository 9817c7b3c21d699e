/*
 * Drives a Facebook photo-share dialog: it shows a preview of the document's image, signs the user
 * in through an embedded browser, and posts the image with a status text. On construction Init
 * tries a stored access token through CheckAccessToken. If that token is missing or yields no user
 * name, BrowserUri is pointed at the model's login page. Each browser navigation runs
 * NavigatedCommand, which has the model parse an OAuth result from the new URI and passes it to
 * UserLoginExecute. The token kept in _accessToken is shared by the share and log-out commands,
 * and IsCloseShareWindow tells the view to close.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Localizer.Helpers;
using Common.TabMenu.Models;
using Facebook;
using Prism.Commands;

namespace Common.TabMenu.ViewModels
{
	public class FacebookShareViewModel : ShareBaseViewModel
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

		/// <summary>
		/// Set only when a stored token is accepted or a login succeeds; the share and log-out
		/// commands pass it on unchanged.
		/// </summary>
		private string _accessToken;

		private FacebookShareModel _model;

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
				_userInfo = value;
				RaisePropertyChanged(() => UserInfo);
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
				_status = value;
				RaisePropertyChanged(() => Status);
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
				_isCloseShareWindow = value;
				RaisePropertyChanged(() => IsCloseShareWindow);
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
				_isShowBrowser = value;
				RaisePropertyChanged(() => IsShowBrowser);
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
				_isUserLogin = value;
				RaisePropertyChanged(() => IsUserLogin);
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
				_shareImage = value;
				RaisePropertyChanged(() => ShareImage);
			}
		}

		#endregion

		#region commands

		private DelegateCommand<NavigationEventArgs> _navigatedCommand;
		public DelegateCommand<NavigationEventArgs> NavigatedCommand
		{
			get
			{
				// Built on first access and then reused, so every binding gets the same command
				// instance.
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

		public FacebookShareViewModel(IImageDocument document)
		{
			_document = document;

			Init();
		}
		#endregion

		#region private methods

		private void Init()
		{
			Title = "Share to Facebook".Translate();

			IconFile = PrepareImageHelper.IconForShare("pack://application:,,,/Common.TabMenu;component/Resources/share_facebook_icon@2x.png");
			Status = string.Empty;
			IsUserLogin = false;
			// The browser starts visible, and CheckAccessToken hides it when a stored token is
			// usable.
			IsShowBrowser = true;

			_model = new FacebookShareModel();

			if (_document != null)
			{
				// The preview is made by the helper with 185 as its size argument.
				ShareImage = PrepareImageHelper.ConvertToSmallImage(_document.ImageStorage.ImageCurrent.Image, 185);

				if (!CheckAccessToken())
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
			// The browser is shown again and sent to the log-out URL built from the current token.
			BrowserUri = _model.GetLogOutUrl(_accessToken);
		}

		private bool CheckAccessToken()
		{
			string accessToken = _model.LoadAccessToken();
			if (string.IsNullOrEmpty(accessToken))
			{
				return false;
			}

			// A stored token counts only if the model can get a user name with it; otherwise the
			// login page is loaded.
			string userName = _model.GetUserName(accessToken);
			if (string.IsNullOrEmpty(userName))
			{
				return false;
			}

			_accessToken = accessToken;
			UserInfo = userName;
			IsUserLogin = true;
			IsShowBrowser = false;

			return true;
		}

		private void UserLoginExecute(FacebookOAuthResult oauthResult)
		{
			// A null result is ignored, so navigations that yield no OAuth result leave the dialog
			// as it is.
			if (oauthResult == null)
			{
				return;
			}

			if (oauthResult.IsSuccess)
			{
				IsShowBrowser = false;
				_accessToken = _model.GetAccessToken(oauthResult);
				UserInfo = _model.GetUserName(_accessToken);
				IsUserLogin = true;
			}
			else
			{
				// "access_denied" is the OAuth error code for a refused authorization, so the
				// window closes without an error box.
				if (oauthResult.Error == "access_denied")
				{
					// The user clicked the Don't Allow button
					IsCloseShareWindow = true;
					return;
				}

				// Unknown error
				MessageBox.Show(oauthResult.ErrorDescription);
			}
		}

		private void ShareCommandExecute()
		{
			// The Status text is posted with the full current image, not the 185 preview.
			string errorMessage = _model.SharePhoto(_accessToken, Status, _document.ImageStorage.ImageCurrent.Image);
			if (!string.IsNullOrEmpty(errorMessage))
			{
				MessageBox.Show(errorMessage);
				return;
			}

			// The window closes only when the model returns no error message.
			IsCloseShareWindow = true;
		}

		private void NavigatedCommandExecute(NavigationEventArgs args)
		{
			FacebookOAuthResult oauthResult = _model.ParseOAuthResult(args.Uri);
			UserLoginExecute(oauthResult);
		}

		#endregion
	}
}
