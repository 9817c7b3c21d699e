/*
 * Hosts the presets list with its own view model. The constructor builds the XAML tree, then
 * assigns a PresetsListViewModel set up with an RGB 27,27,27 color and the ".lmp" and ".mplumpack"
 * extensions. MaxGroupPresetHeight defaults to 0.0 and has no change callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Core.DataModels;
using Common.PresetsList.ViewModels;

namespace Common.PresetsList.Views.Luminar
{
    /// <summary>
    /// Interaction logic for LuminarPresetsListView.xaml
    /// </summary>
    public partial class LuminarPresetsListView : UserControl
    {
        public static readonly DependencyProperty MaxGroupPresetHeightProperty =
           DependencyProperty.Register(nameof(MaxGroupPresetHeight), typeof(double), typeof(LuminarPresetsListView), new PropertyMetadata(default(double)));

        public double MaxGroupPresetHeight
        {
            get { return (double)GetValue(MaxGroupPresetHeightProperty); }
            set { SetValue(MaxGroupPresetHeightProperty, value); }
        }

        public LuminarPresetsListView()
        {
            InitializeComponent();

            LoadDataContext();
        }

        private void LoadDataContext()
        {
            // Setting this locally overrides any DataContext inherited from a parent element, so
            // outer bindings cannot supply the view model.
            DataContext = new PresetsListViewModel(
                            new ProcessingSettings(
                                System.Drawing.Color.FromArgb(27, 27, 27), ".lmp", ".mplumpack"));
        }
    }
}
