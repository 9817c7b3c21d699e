/*
 * Tests the program's plugin side. The install view model is reached by type name through
 * reflection and checked on installing the Lightroom export plugin under a temporary application
 * data folder. The plugin reads the result path that follows -MPResPath in the start arguments. A
 * Photoshop-started session then writes its opened image to that path. Process-wide state is
 * changed and always restored in finally blocks: the XDG_CONFIG_HOME variable, PluginHelper's
 * current plugin and PluginManager's start arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using Aurora.TopToolbar.ViewModels;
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
            // This runs before every test because xUnit creates a new instance for each one.
            ProgramHolders.Ensure();
        }

        /// <summary>
        /// The property is read through reflection by name; if no public property has that name,
        /// GetProperty returns null and this throws.
        /// </summary>
        private static object GetProperty(object item, string name)
        {
            return item.GetType().GetProperty(name).GetValue(item);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void InstallWindowInstallsLightroomOnlyIntoAnExistingHostFolder(bool hostFolderMade)
        {
            // This fresh folder becomes the application data root, so every install path resolves
            // inside it.
            string appData = Path.Combine(Path.GetTempPath(), "t-batch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(appData);
            // The runner's value is saved, even if it is null because the variable was unset, so
            // the finally can put it back.
            string savedAppData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // Mono reads the application data folder from XDG_CONFIG_HOME.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            try
            {
                // Only the true case creates the host's folder. The false case leaves the root
                // empty, which the Empty check later relies on.
                if (hostFolderMade)
                {
                    Directory.CreateDirectory(Path.Combine(appData, "Adobe", "Lightroom"));
                }
                // The true argument lets Activator call a non-public constructor.
                var window = Activator.CreateInstance(typeof(PluginManager).Assembly.GetType("Common.Plugin.ViewModels.InstallPluginViewModel"), true);
                var items = (IEnumerable<object>)GetProperty(window, "PluginCollection");
                // Single throws if the collection holds no Lightroom item, or more than one.
                var lightroom = items.Single(i => (string)GetProperty(i, "DisplayName") == "Lightroom");

                ((ICommand)GetProperty(window, "InstallActionCommand")).Execute(lightroom);

                // The plugin folder name is the app name with spaces removed plus
                // "Export.lrplugin". For an app named "My App" that gives "MyAppExport.lrplugin".
                string pluginFolder = Path.Combine(appData, "Adobe", "Lightroom", "Modules",
                    ApplicationHelper.Instance.AppName.Replace(" ", string.Empty) + "Export.lrplugin");
                // Both flags must follow whether the host folder existed, so installing happens
                // only where the host is present.
                Assert.Equal(hostFolderMade, (bool)GetProperty(lightroom, "CanInstall"));
                Assert.Equal(hostFolderMade, (bool)GetProperty(lightroom, "IsInstalled"));
                if (hostFolderMade)
                {
                    // The shipped scripts are copied with the masks filled in.
                    string info = File.ReadAllText(Path.Combine(pluginFolder, "Info.lua"));
                    Assert.Contains("LrPluginName = '" + ApplicationHelper.Instance.AppName + "'", info);
                    Assert.DoesNotContain("<appName>", info);
                }
                else
                {
                    // The root holding no entries shows that the install created none of the
                    // host's folders when they were missing.
                    Assert.Empty(Directory.GetFileSystemEntries(appData));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", savedAppData);
                Directory.Delete(appData, true);
            }
        }

        /// <summary>
        /// The path is the argument right after -MPResPath. When the flag is last or absent, the
        /// plugin gives null.
        /// </summary>
        [Theory]
        [InlineData(new[] { "App.exe", "lightroom", "-MPResPath", "/photos/IMG_01-edit.tif" }, "/photos/IMG_01-edit.tif")]
        [InlineData(new[] { "App.exe", "lightroom", "-MPResPath" }, null)]
        [InlineData(new[] { "App.exe", "lightroom" }, null)]
        public void PluginTakesTheResultPathThatFollowsItsArgument(string[] arguments, string expected)
        {
            var lightroom = PluginManager.Instance.GetPluginCollection().Single(p => p.Id == PluginEnum.Lightroom);

            Assert.Equal(expected, lightroom.GetResultPath(arguments.ToList()));
        }
    
        /// <summary>
        /// Started as "App.exe photoshop photo.png -MPResPath result.tif": the image opened, the
        /// toolbar's apply in plugin mode writes it to the file the host's script reads back.
        /// </summary>
        [Fact]
        public async System.Threading.Tasks.Task PhotoshopStartWritesTheImageToTheResultFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "t-plugin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // PluginHelper took the test runner's command line; the host's start names Photoshop.
            FieldInfo currentPlugin = typeof(PluginHelper).GetField("_currentPlugin", BindingFlags.NonPublic | BindingFlags.Instance);
            // The current plugin is set to Photoshop for this test only and set back to None in
            // the finally.
            currentPlugin.SetValue(PluginHelper.Instance, PluginEnum.Photoshop);
            try
            {
                string result = Path.Combine(folder, "result.tif");
                // The list mirrors the host's start line, with result as the file the export must
                // produce.
                PluginManager.Instance.Initialize(new[] { "App.exe", "photoshop", Path.Combine(folder, "photo.png"), "-MPResPath", result });
                var toolbar = new TopToolbarViewModel();
                await ProgramHolders.OpenImage(folder);
                // Plugin mode has to be on, or the apply command would not target the plugin's
                // result file.
                Assert.True(toolbar.IsPluginMode);

                toolbar.ExportToPluginCommand.Execute();

                // The export runs on its own; the file is read once it is whole.
                var size = System.Drawing.Size.Empty;
                // SpinUntil polls the check until it returns true or 30 seconds pass. Bitmap
                // throws ArgumentException while the file is missing or not yet readable, which
                // counts as not done.
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    try
                    {
                        using (var written = new System.Drawing.Bitmap(result))
                        {
                            size = written.Size;
                        }
                        return true;
                    }
                    catch (ArgumentException)
                    {
                        return false;
                    }
                }, TimeSpan.FromSeconds(30)));
                Assert.Equal(new System.Drawing.Size(80, 60), size);
                // KeepAlive keeps the toolbar from being collected before this point, while the
                // export it started is being waited on.
                GC.KeepAlive(toolbar);
            }
            finally
            {
                // The plugin is reset to None and the manager re-initialised with a bare start
                // line, so later tests in the collection see no plugin.
                currentPlugin.SetValue(PluginHelper.Instance, PluginEnum.None);
                PluginManager.Instance.Initialize(new[] { "App.exe" });
                Directory.Delete(folder, true);
            }
        }
    }
}
