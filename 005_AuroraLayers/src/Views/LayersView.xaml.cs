using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Aurora.Layers.ViewModels;
using Common.Plugin.Models;

namespace Aurora.Layers.Views {
    /// <summary>
    /// Interaction logic for LayersView.xaml
    /// </summary>
    public partial class LayersView : UserControl {
        public LayersView() {
            InitializeComponent();
            LoadDataContext();
        }


        /// <summary>
        /// Each instance builds its own view model.
        /// </summary>
        private void LoadDataContext() {
            LayersViewModel context = new LayersViewModel();
            DataContext = context;
        }

        /// <summary>
        /// Marking the press handled stops it bubbling, so elements above the image never see the
        /// click.
        /// </summary>
        private void ImageIsEnabledOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            e.Handled = true;
        }
    }
}
