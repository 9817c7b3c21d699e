/*
 * Builds the XAML content and then binds it to a fresh ProgressIndicatorViewModel. Every placed
 * instance gets its own model and its own subscriptions to ShowProgress and HideProgress.
 */
using System.Windows.Controls;
using Common.ProgressIndicator.ViewModels;

namespace Common.ProgressIndicator.Views
{
    /// <summary>
    /// Interakční logika pro ProgressIndicatorView.xaml
    /// </summary>
    public partial class ProgressIndicatorView : UserControl
    {
        public ProgressIndicatorView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            var viewModel = new ProgressIndicatorViewModel();
            DataContext = viewModel;
        }
    }
}
