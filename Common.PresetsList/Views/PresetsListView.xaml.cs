/*
 * Shows the presets list and creates its own PresetsListViewModel once the XAML is loaded. The
 * view model gets the same dark RGB 27,27,27 color but the ".maup" and ".maupack" extensions.
 * MaxGroupPresetHeight is a bindable double with default 0.0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Core.DataModels;
using Common.PresetsList.ViewModels;

namespace Common.PresetsList.Views
{
    /// <summary>
    /// Interaction logic for PresetsListView.xaml
    /// </summary>
    public partial class PresetsListView : UserControl
    {
        public static readonly DependencyProperty MaxGroupPresetHeightProperty =
           DependencyProperty.Register(nameof(MaxGroupPresetHeight), typeof(double), typeof(PresetsListView), new PropertyMetadata(default(double)));

        public double MaxGroupPresetHeight
        {
            get { return (double)GetValue(MaxGroupPresetHeightProperty); }
            set { SetValue(MaxGroupPresetHeightProperty, value); }
        }

        public PresetsListView()
        {
            InitializeComponent();

            LoadDataContext();
        }

        private void LoadDataContext()
        {
            // Assigned in the constructor, so a DataContext inherited from the parent never
            // reaches this control.
            DataContext = new PresetsListViewModel(
                            new ProcessingSettings(
                                System.Drawing.Color.FromArgb(27, 27, 27), ".maup", ".maupack"));
        }
    }
}
