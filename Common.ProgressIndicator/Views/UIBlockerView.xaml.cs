/*
 * Loads the XAML and binds it to a new UIBlockerViewModel. That view model shows the blocker while
 * BlockUI is in effect and saves or restores the main window state.
 */
using System.Windows.Controls;
using Common.ProgressIndicator.ViewModels;

namespace Common.ProgressIndicator.Views
{
    /// <summary>
    /// Interakční logika pro UIBlockerView.xaml
    /// </summary>
    public partial class UIBlockerView : UserControl
    {
        public UIBlockerView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            var viewModel = new UIBlockerViewModel();
            DataContext = viewModel;
        }
    }
}
