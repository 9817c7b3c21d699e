/*
 * Code-behind that loads the XAML first and then gives each view instance its own new
 * BlurPopupViewModel as DataContext.
 */
using Common.BlurPopup.ViewModels;
using System.Windows.Controls;

namespace Common.BlurPopup.Views
{
    public partial class BlurPopupView : UserControl
    {
        public BlurPopupView()
        {
            InitializeComponent();

            LoadDataContext();
        }

        private void LoadDataContext()
        {
            var blurPopupViewModel = new BlurPopupViewModel();
            DataContext = blurPopupViewModel;
        }
    }
}
