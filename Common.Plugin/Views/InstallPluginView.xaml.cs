using System.Windows;
using Common.Plugin.ViewModels;

namespace Common.Plugin.Views
{
    /// <summary>
    /// Window that installs or removes the host application plugins
    /// </summary>
    public partial class InstallPluginView : Window
    {
        public InstallPluginView()
        {
            InitializeComponent();
            Owner = Application.Current?.MainWindow;
            DataContext = new InstallPluginViewModel();
        }
    }
}
