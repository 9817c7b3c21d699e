/*
 * Base for the share dialog view models, holding the title and icon each dialog shows. Both
 * setters raise a change notification only when the value actually changes.
 */
using System.Windows.Media;
using Common.MVVM;

namespace Common.TabMenu.ViewModels
{
	public abstract class ShareBaseViewModel : ObservableItem
	{
		private string _title;
		private ImageSource _iconFile;

		public string Title
		{
			get => _title;
			set
			{
				if (_title != value)
				{
					_title = value;
					RaisePropertyChanged(() => Title);
				}
			}
		}

		public ImageSource IconFile
		{
			get => _iconFile;
			set
			{
				if (_iconFile != value)
				{
					_iconFile = value;
					RaisePropertyChanged(() => IconFile);
				}
			}
		}
	}
}
