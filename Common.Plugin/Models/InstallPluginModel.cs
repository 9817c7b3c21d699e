/*
 * Gives the install view model the plugins held by the shared PluginManager singleton; the manager
 * is captured once at construction and queried on each GetPlugins call.
 */
using System.Collections.Generic;
using Common.Plugin.Plugins;

namespace Common.Plugin.Models
{
    internal class InstallPluginModel
    {
        private IPluginManager _pluginManager;

        internal InstallPluginModel()
        {
            Init();
        }

        private void Init()
        {
            _pluginManager = PluginManager.Instance;
        }

        internal IEnumerable<IPlugin> GetPlugins()
        {
            return _pluginManager.GetPluginCollection();
        }
    }
}
