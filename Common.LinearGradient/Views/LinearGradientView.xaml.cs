/*
 * Code-behind that builds the view and sets a new LinearGradientViewModel as its DataContext, so
 * the XAML bindings resolve against that view model.
 */
using Common.LinearGradient.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Common.LinearGradient.Views
{
    public partial class LinearGradientView : UserControl
    {
        public LinearGradientView()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            var viewModel = new LinearGradientViewModel();
            DataContext = viewModel;
        }
    }
}
