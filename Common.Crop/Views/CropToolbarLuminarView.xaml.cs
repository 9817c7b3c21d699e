/*
 * Crop toolbar view that creates its own CropToolbarViewModel as data context and exposes a
 * BlurContainer dependency property, so markup can bind or assign a UI element to it.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Crop.ViewModels;

namespace Common.Crop.Views
{
    /// <summary>
    /// Interaction logic for CropToolbarLuminarView.xaml
    /// </summary>
    public partial class CropToolbarLuminarView : UserControl
    {
        public CropToolbarLuminarView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            var viewModel = new CropToolbarViewModel();
            DataContext = viewModel;
        }

        #region BlurContainer DependencyProperty

        /// <summary>
        /// Registered with a null default, so BlurContainer stays null until something sets it.
        /// </summary>
        public static readonly DependencyProperty BlurContainerProperty =
            DependencyProperty.Register("BlurContainer",
                                        typeof(UIElement),
                                        typeof(CropToolbarLuminarView),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// CLR wrapper over the dependency property; it reads and writes only through GetValue and
        /// SetValue.
        /// </summary>
        public UIElement BlurContainer
        {
            get { return (UIElement)GetValue(BlurContainerProperty); }
            set { SetValue(BlurContainerProperty, value); }
        }

        #endregion
    }
}
