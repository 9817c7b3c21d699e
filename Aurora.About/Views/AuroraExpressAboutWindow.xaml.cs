/*
 * Code-behind for the Express about window; its view model's close command calls this window's
 * Close.
 */
using Aurora.About.ViewModels;
using System.Windows;

namespace Aurora.About.Views
{
    internal partial class AuroraExpressAboutWindow : Window
    {
        public AuroraExpressAboutWindow()
        {
            InitializeComponent();
            var vm = new AboutWindowViewModel(Close);
            DataContext = vm;
        }
    }
}
