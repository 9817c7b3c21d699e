/*
 * Popup view that loads its XAML and then creates a new SelectActionViewModel as its data context,
 * so each view instance gets its own view model.
 */
using System.Windows.Controls;
using Common.MVVM.Extensions;
using Common.TabMenu.ViewModels;

namespace Common.TabMenu.Views
{
	public partial class SelectActionView : EffectPopupControl
	{
		#region public methods

		public SelectActionView()
		{
			InitializeComponent();
			LoadDataContext();
		}

		#endregion

		#region private methods

		private void LoadDataContext()
		{
			SelectActionViewModel viewModel = new SelectActionViewModel();
			DataContext = viewModel;
		}

		#endregion
	}
}
