using System.Collections.Generic;
using System.Linq;
using Common.MVVM;
using Common.Plugin.Plugins;

namespace Common.Plugin.ViewModels
{
    /// <summary>
    /// One row of the plugin install window
    /// </summary>
    internal class PluginItemViewModel : ObservableItem
    {
        private readonly IPlugin _plugin;
        private bool _isInstalled;
        private bool _canInstall;

        public PluginItemViewModel(IPlugin plugin)
        {
            _plugin = plugin;
            // Reads the plugin's state at once, so a new row is correct without a further call.
            Refresh();
        }

        public string DisplayName => _plugin.DisplayName;

        public bool IsInstalled
        {
            get => _isInstalled;
            set
            {
                // Raises only on a real change, though Refresh sets both properties every time.
                if (_isInstalled != value)
                {
                    _isInstalled = value;
                    RaisePropertyChanged(() => IsInstalled);
                }
            }
        }

        /// <summary>
        /// The host application and the plugin files are there
        /// </summary>
        public bool CanInstall
        {
            get => _canInstall;
            set
            {
                if (_canInstall != value)
                {
                    _canInstall = value;
                    RaisePropertyChanged(() => CanInstall);
                }
            }
        }

        /// <summary>
        /// Null entries (plugins the factory does not know) are left out.
        /// </summary>
        public static IEnumerable<PluginItemViewModel> GenerateCollection(IEnumerable<IPlugin> plugins)
        {
            // ToList builds the rows once; enumerating the result again neither recreates them nor
            // queries the plugins again.
            return plugins.Where(p => p != null).Select(p => new PluginItemViewModel(p)).ToList();
        }

        public void Install()
        {
            _plugin.Install();
            // If Install throws, Refresh is skipped and the row keeps its old state.
            Refresh();
        }

        public void Uninstall()
        {
            _plugin.Uninstall();
            Refresh();
        }

        private void Refresh()
        {
            IsInstalled = _plugin.IsInstalled();
            // An installed plugin counts as installable; CanInstall() is asked only when the
            // plugin is not installed.
            CanInstall = IsInstalled || _plugin.CanInstall();
        }
    }
}
