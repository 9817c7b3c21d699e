/*
 * Crop image view that creates its own CropImageViewModel as data context during construction and,
 * once its last control has loaded, triggers the view model's loaded command and then its default
 * settings.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Crop.ViewModels;

namespace Common.Crop.Views
{
    /// <summary>
    /// Interaction logic for CropImageView.xaml
    /// </summary>
    public partial class CropImageView : UserControl
    {
        public CropImageView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            var viewModel = new CropImageViewModel();
            DataContext = viewModel;
        }

        private void LastControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The cast guards against the data context having been replaced by something else.
            var viewModel = DataContext as CropImageViewModel;
            if (viewModel != null)
            {
                // Runs the loaded command before applying defaults.
                viewModel.LoadedCommand.Execute();
                viewModel.InitDefaultSettings();
            }
        }
    }
}
