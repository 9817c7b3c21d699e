using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Common.Infrastructure.Logics;
using Common.Plugin;
using Common.Plugin.Enums;
using Xunit;

namespace Tests.Batch
{
    /// <summary>
    /// The plugin install window (InstallPluginViewModel) installing the Lightroom plugin into the
    /// host's Modules folder under the user's application data.
    /// </summary>
    [Collection("Program")]
    public class PluginTests
    {
        public PluginTests()
        {
            ProgramHolders.Ensure();
        }

        private static object GetProperty(object item, string name)
        {
            return item.GetType().GetProperty(name).GetValue(item);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void InstallWindowInstallsLightroomOnlyIntoAnExistingHostFolder(bool hostFolderMade)
        {
            string appData = Path.Combine(Path.GetTempPath(), "t-batch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(appData);
            string savedAppData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // Mono reads the application data folder from XDG_CONFIG_HOME.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            try
            {
                if (hostFolderMade)
                {
                    Directory.CreateDirectory(Path.Combine(appData, "Adobe", "Lightroom"));
                }
                var window = Activator.CreateInstance(typeof(PluginManager).Assembly.GetType("Common.Plugin.ViewModels.InstallPluginViewModel"), true);
                var items = (IEnumerable<object>)GetProperty(window, "PluginCollection");
                var lightroom = items.Single(i => (string)GetProperty(i, "DisplayName") == "Lightroom");

                ((ICommand)GetProperty(window, "InstallActionCommand")).Execute(lightroom);

                // The scripts the plugin is made of ship in PluginData/PluginScripts/<name> beside
                // the program; without them nothing can be installed.
                bool scriptsShipped = Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginData", "PluginScripts", "Lightroom"));
                bool installed = hostFolderMade && scriptsShipped;
                string pluginFolder = Path.Combine(appData, "Adobe", "Lightroom", "Modules",
                    ApplicationHelper.Instance.AppName.Replace(" ", string.Empty) + "Export.lrplugin");
                Assert.Equal(installed, (bool)GetProperty(lightroom, "CanInstall"));
                Assert.Equal(installed, (bool)GetProperty(lightroom, "IsInstalled"));
                Assert.Equal(installed, Directory.Exists(pluginFolder));
                if (!hostFolderMade)
                {
                    Assert.Empty(Directory.GetFileSystemEntries(appData));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", savedAppData);
                Directory.Delete(appData, true);
            }
        }

        [Theory]
        [InlineData(new[] { "App.exe", "lightroom", "-MPResPath", "/photos/IMG_01-edit.tif" }, "/photos/IMG_01-edit.tif")]
        [InlineData(new[] { "App.exe", "lightroom", "-MPResPath" }, null)]
        [InlineData(new[] { "App.exe", "lightroom" }, null)]
        public void PluginTakesTheResultPathThatFollowsItsArgument(string[] arguments, string expected)
        {
            var lightroom = PluginManager.Instance.GetPluginCollection().Single(p => p.Id == PluginEnum.Lightroom);

            Assert.Equal(expected, lightroom.GetResultPath(arguments.ToList()));
        }
    }
}
