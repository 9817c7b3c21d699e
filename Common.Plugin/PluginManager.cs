/*
 * Holds the plugin objects built by PluginFactory and, once Initialize runs, the plugin matching
 * PluginHelper's detected host, plus the result path and preset id parsed from the arguments.
 * ImportImage and IsCanCrop act on that chosen plugin, which is assigned only inside Initialize in
 * plugin mode. CheckPluginsUpdate runs on its own on the first launch after an update, asking the
 * user before reinstalling each outdated plugin. ShowInstallWindow opens the install dialog
 * modally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Infrastructure.Settings;
using Common.Localizer.Helpers;
using Common.Plugin.Factories;
using Common.Plugin.Plugins;
using Common.Plugin.Views;

namespace Common.Plugin
{
    public class PluginManager : IPluginManager
    {
        private static object syncRoot = new object();
        private static IPluginManager _instance;
        private IPlugin _currentPlugin;
        private IEnumerable<IPlugin> _pluginCollection;

        private PluginManager()
        {
            Init();
        }

        public static IPluginManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                            _instance = new PluginManager();
                    }
                }

                return _instance;
            }
        }

        public bool IsPluginMode { get; private set; }

        public string ResultPath { get; private set; }

        public string PresetUuid { get; private set; }

        public event EventHandler<bool> PluginStateChanged;

        public void ImportImage(string path)
        {
            _currentPlugin.ImportImage(path);
        }

        public void ShowInstallWindow()
        {
            var window = new InstallPluginView();
            window.ShowDialog();
        }

        public void Initialize(string[] arguments)
        {
            IsPluginMode = PluginHelper.Instance.IsPluginMode;
            if (IsPluginMode)
            {
                // Matches by Id against PluginHelper's enum; if no generated plugin has that id,
                // the field is null.
                _currentPlugin = _pluginCollection.FirstOrDefault(pl => pl.Id == PluginHelper.Instance.CurrentPlugin);
                var args = arguments.ToList();
                SetResultPath(args);
                SetPresetUuid(args);
            }
            // Raised in both modes, so listeners learn the outcome even when it is false.
            PluginStateChanged?.Invoke(this, IsPluginMode);
        }

        public IEnumerable<IPlugin> GetPluginCollection()
        {
            return _pluginCollection;
        }

        public bool IsCanCrop()
        {
            return _currentPlugin.IsCanCrop;
        }

        public void CheckPluginsUpdate()
        {
            // Nothing happens unless settings report the first run after an update.
            if (!CommonSettings.Instance.IsFirstRunAfterUpdate)
            {
                return;
            }

            List<IPlugin> pluginToUpdateCollection = _pluginCollection.Where(p => p.CanUpdate()).ToList();
            if (!pluginToUpdateCollection.Any())
            {
                return;
            }

            // A plugin whose host launched this session is not reinstalled. This early return also
            // skips SetLastRunnedAppVersion, as do the failure returns below.
            if (IsPluginMode && pluginToUpdateCollection.Contains(_currentPlugin))
            {
                MessageBox.Show(string.Format("Plugin {0} has a newer version. Please restart <AppName> after closing {0} to update the plugin".Translate().ReplaceAppName(), _currentPlugin.DisplayName), "<AppName>".ReplaceAppName());
                return;
            }

            // {0} appears twice in each message, and both take the plugin display name.
            string question = "Plugin {0} has a newer version. Do you want to update it?\nMake sure that {0} application is closed before update.".Translate();
            string failMessage = "Plugin {0} update failed. Please reinstall the plugin manually.\nMake sure that {0} application is closed before update.".Translate();
            string successMessage = "Plugin {0} updated successfully.".Translate();

            foreach (IPlugin plugin in pluginToUpdateCollection)
            {
                MessageBoxResult res = MessageBox.Show(string.Format(question, plugin.DisplayName), "<AppName>".ReplaceAppName(), MessageBoxButton.YesNo);
                // Declining skips only this plugin; the loop moves on to the next one.
                if (res == MessageBoxResult.No)
                    continue;

                var message = string.Format(failMessage, plugin.DisplayName);
                // Reinstalling means uninstall, confirm removal, install, then confirm presence. A
                // failed check at either step shows the failure text and stops processing the
                // remaining plugins.
                plugin.Uninstall();

                if (plugin.IsInstalled())
                {
                    MessageBox.Show(message, "<AppName>".ReplaceAppName());
                    return;
                }

                plugin.Install();
                if (!plugin.IsInstalled())
                {
                    MessageBox.Show(message, "<AppName>".ReplaceAppName());
                    return;
                }
                MessageBox.Show(string.Format(successMessage, plugin.DisplayName), "<AppName>".ReplaceAppName());
            }
            CommonSettings.Instance.SetLastRunnedAppVersion();
        }

        private void Init()
        {
            // Runs only from the private constructor, so GetPluginCollection returns this same
            // collection for the life of the instance.
            _pluginCollection = PluginFactory.Generate();
        }

        /// <summary>
        /// Установка пути папки, для сохранения результата энхансить
        /// </summary>
        private void SetResultPath(List<string> args)
        {
            ResultPath = _currentPlugin.GetResultPath(args);
        }

        /// <summary>
        /// Установка  uuid пресета указанного в плагине
        /// </summary>
        private void SetPresetUuid(List<string> args)
        {
            // Contains guarantees IndexOf is non-negative. For the arguments -MPPresetID, abc the
            // index is 0 and abc becomes PresetUuid; a trailing flag leaves the value unchanged.
            if (!args.Contains("-MPPresetID"))
                return;

            int index = args.IndexOf("-MPPresetID");
            if (index + 1 >= args.Count)
                return;
            PresetUuid = args.ElementAt(index + 1);
        }
    }
}
