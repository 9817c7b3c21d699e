/*
 * Backs the install dialog. At construction it wraps each plugin from the shared manager in a
 * PluginItemViewModel and exposes them as an observable collection. Its command installs or
 * uninstalls the item passed from the view, depending on that item's current state.
 */
using Common.Localizer.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Common.MVVM;
using Common.Plugin.Models;
using Common.Plugin.Plugins;
using Prism.Commands;

namespace Common.Plugin.ViewModels
{
    internal class InstallPluginViewModel : ObservableItem
    {
        private InstallPluginModel _installPluginModel;
        private string _title;
        private bool _isPluginInstalled;
        private ObservableCollection<PluginItemViewModel> _pluginCollection;
        private DelegateCommand<PluginItemViewModel> _installActionCommand;

        public InstallPluginViewModel()
        {
            Init();
        }

        /// <summary>
        /// Translated and given the app name on every read; it has no backing field or change
        /// notification.
        /// </summary>
        public string Title => "Install <AppName> as a plugin".Translate().ReplaceAppName();

        public bool IsPluginInstalled
        {
            get => _isPluginInstalled;
            set
            {
                if (_isPluginInstalled != value)
                {
                    _isPluginInstalled = value;
                    // Notifies only on a real change, so assigning an equal value raises no
                    // PropertyChanged.
                    RaisePropertyChanged(() => IsPluginInstalled);
                }
            }
        }

        public ObservableCollection<PluginItemViewModel> PluginCollection
        {
            get => _pluginCollection;
            set
            {
                if (_pluginCollection != value)
                {
                    _pluginCollection = value;
                    RaisePropertyChanged(() => PluginCollection);
                }
            }
        }

        /// <summary>
        /// Created on first access and then reused, so bindings always get the same command
        /// instance.
        /// </summary>
        public DelegateCommand<PluginItemViewModel> InstallActionCommand => _installActionCommand ?? (_installActionCommand = new DelegateCommand<PluginItemViewModel>(InstallActionCommandExecute));

        private void Init()
        {
            _installPluginModel = new InstallPluginModel();
            IEnumerable<IPlugin> pluginCollection = _installPluginModel.GetPlugins();
            // If the manager returns no collection, PluginCollection stays null and the view
            // receives no items.
            if (pluginCollection == null)
            {
                return;
            }
            IEnumerable<PluginItemViewModel> pluginViewModelCollection = PluginItemViewModel.GenerateCollection(pluginCollection);
            PluginCollection = new ObservableCollection<PluginItemViewModel>(pluginViewModelCollection);
        }

        /// <summary>
        /// A null parameter is ignored; otherwise the item's IsInstalled flag decides whether it is
        /// uninstalled or installed.
        /// </summary>
        private void InstallActionCommandExecute(PluginItemViewModel pluginItem)
        {
            if (pluginItem == null)
            {
                return;
            }
            if (pluginItem.IsInstalled)
            {
                pluginItem.Uninstall();
            }
            else
            {
                pluginItem.Install();
            }
        }
    }
}
