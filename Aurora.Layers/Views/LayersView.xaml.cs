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
        /// A row the user picks becomes the current layer through the view model's command.
        /// </summary>
        private void LayersListSelectionChanged(object sender, SelectionChangedEventArgs e) {
            LayersViewModel context = (LayersViewModel)DataContext;
            if (LayersList.SelectedItem is LayerViewModel layer && layer != context.CurrentLayer) {
                context.ChangeSelectCommand.Execute(layer);
            }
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
