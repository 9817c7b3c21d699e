/*
 * Code-behind for the standard about window; its view model's close command calls this window's
 * Close.
 */
using Aurora.About.ViewModels;
using System.Windows;

namespace Aurora.About.Views
{
    internal partial class AuroraAboutWindow : Window
    {
        public AuroraAboutWindow()
        {
            InitializeComponent();
            var vm = new AboutWindowViewModel(Close);
            DataContext = vm;
        }
    }
}
