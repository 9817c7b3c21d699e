/*
 * Creates a plugin object, through GetPlugin, for each id in PluginHelper.Instance.Plugins that
 * IsPluginEnabled accepts, and returns them as a list built at call time.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Plugin.Enums;
using Common.Plugin.Plugins;

namespace Common.Plugin.Factories {
    internal static class PluginFactory {
        internal static IEnumerable<IPlugin> Generate() {
            return PluginHelper.Instance.Plugins.Where(PluginHelper.Instance.IsPluginEnabled).Select(GetPlugin).ToList();
        }

        private static IPlugin GetPlugin(PluginEnum plugin) {
            switch (plugin) {
                case PluginEnum.Photoshop:
                    return new PhotoshopPlugin();
                case PluginEnum.Lightroom:
                    return new LightroomPlugin();
                // None, PlistIdentify and any other value give null, so each such enabled id adds
                // a null entry to the list from Generate.
                default:
                    return null;
            }
        }
    }
}
