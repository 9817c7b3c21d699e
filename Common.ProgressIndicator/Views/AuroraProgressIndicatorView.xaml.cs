/*
 * Code-behind that loads its XAML first and then sets DataContext to a new
 * ProgressIndicatorViewModel. Each control instance therefore owns a separate model subscribed to
 * the shared progress events.
 */
using System.Windows.Controls;
using Common.ProgressIndicator.ViewModels;

namespace Common.ProgressIndicator.Views
{
    /// <summary>
    /// Interakční logika pro AuroraProgressIndicatorView.xaml
    /// </summary>
    public partial class AuroraProgressIndicatorView : UserControl
    {
        public AuroraProgressIndicatorView()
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
