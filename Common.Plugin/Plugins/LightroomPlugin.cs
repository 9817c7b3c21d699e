using System;
using System.Collections.Generic;
using System.IO;
using Common.Plugin.Constants;
using Common.Plugin.Enums;

namespace Common.Plugin.Plugins {
    /// <summary>
    /// Lightroom export plugin, installed as "&lt;spacelessAppName&gt;Export.lrplugin" in
    /// Lightroom's Modules folder of the user's application data.
    /// </summary>
    internal class LightroomPlugin : BasePlugin {
        public LightroomPlugin() {
            DisplayName = "Lightroom";
            IsCanCrop = true;
        }

        public override PluginEnum Id => PluginEnum.Lightroom;

        private string ModulesDirectory => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Pathes.Modules;

        protected override IEnumerable<string> GetTargetDirectories() {
            // Lightroom creates its Adobe/Lightroom folder on first start.
            if (!Directory.Exists(Path.GetDirectoryName(ModulesDirectory.TrimEnd('/')))) {
                yield break;
            }

            yield return Path.Combine(ModulesDirectory, string.Format(Pathes.PluginTarget, SpacelessAppName));
        }

        public override void Uninstall() {
            base.Uninstall();
            foreach (string target in GetTargetDirectories()) {
                try {
                    if (Directory.Exists(target)) {
                        Directory.Delete(target, true);
                    }
                }
                catch (Exception) {
                    // A failed uninstall is seen through IsInstalled.
                }
            }
        }
    }
}
