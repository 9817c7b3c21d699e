using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Common.Infrastructure.Logics;
using Common.Plugin.Constants;
using Common.Plugin.Enums;

namespace Common.Plugin.Plugins {
    /// <summary>
    /// Common part of the host application plugins. A plugin is a set of script files shipped in
    /// PluginData/PluginScripts/&lt;DisplayName&gt; beside the executable; installing copies them
    /// into the host's folders with the masks (&lt;appName&gt;, &lt;spacelessAppName&gt;,
    /// &lt;pluginPath&gt;) replaced.
    /// </summary>
    internal abstract class BasePlugin : IPlugin {
        private string _applicationPath;

        protected BasePlugin() {
            _applicationPath = Assembly.GetEntryAssembly()?.Location ?? AppDomain.CurrentDomain.BaseDirectory;
        }

        public abstract PluginEnum Id { get; }

        public bool IsCanCrop { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Folders of the host application the scripts are copied into.
        /// </summary>
        protected abstract IEnumerable<string> GetTargetDirectories();

        protected string SourceDirectory => Path.Combine(Path.GetDirectoryName(typeof(BasePlugin).Assembly.Location), Pathes.PluginSource, DisplayName);

        protected string AppName => ApplicationHelper.Instance.AppName;

        protected string SpacelessAppName => AppName.Replace(" ", string.Empty);

        public virtual bool CanInstall() {
            return Directory.Exists(SourceDirectory) && GetTargetDirectories().Any();
        }

        public bool CanUpdate() {
            if (!IsInstalled()) {
                return false;
            }

            // An installed file that differs from the prepared shipped file needs an update.
            foreach (string target in GetTargetDirectories()) {
                foreach (string source in GetSourceFiles()) {
                    string installed = Path.Combine(target, GetRelativePath(source));
                    if (!File.Exists(installed) || !File.ReadAllBytes(installed).SequenceEqual(PrepareFile(source))) {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool Initialize(IEnumerable<string> arguments) {
            return arguments != null && arguments.Contains(PluginHelper.Instance.GetPluginIdArgument(Id));
        }

        public bool IsInstalled() {
            var targets = GetTargetDirectories().ToList();
            var files = GetSourceFiles().ToList();
            return targets.Any() && files.Any() && targets.All(t => files.All(f => File.Exists(Path.Combine(t, GetRelativePath(f)))));
        }

        public void Install() {
            try {
                foreach (string target in GetTargetDirectories()) {
                    foreach (string source in GetSourceFiles()) {
                        string destination = Path.Combine(target, GetRelativePath(source));
                        Directory.CreateDirectory(Path.GetDirectoryName(destination));
                        File.WriteAllBytes(destination, PrepareFile(source));
                    }
                }
            }
            catch (Exception) {
                // A failed install is seen through IsInstalled.
            }
        }

        public virtual void Uninstall() {
            try {
                foreach (string target in GetTargetDirectories()) {
                    foreach (string source in GetSourceFiles()) {
                        string installed = Path.Combine(target, GetRelativePath(source));
                        if (File.Exists(installed)) {
                            File.Delete(installed);
                        }
                    }
                }
            }
            catch (Exception) {
                // A failed uninstall is seen through IsInstalled.
            }
        }

        /// <summary>
        /// The host passes "-MPImportResPath file"; the path of the result image is written to that
        /// file, where the host's script picks it up. Without it the host reads the result file
        /// itself.
        /// </summary>
        public void ImportImage(string fullFilePath) {
            string container = GetArgumentValue(Environment.GetCommandLineArgs().ToList(), Attributes.PathContainer);
            if (string.IsNullOrEmpty(container)) {
                return;
            }

            File.WriteAllText(container, fullFilePath);
        }

        /// <summary>
        /// The path after "-MPResPath", or null when the host gave none.
        /// </summary>
        public string GetResultPath(List<string> args) {
            return GetArgumentValue(args, Attributes.ResultPath);
        }

        public void SetApplicationPath(string fileName) {
            _applicationPath = fileName;
        }

        private static string GetArgumentValue(List<string> args, string name) {
            int index = args.IndexOf(name);
            if (index < 0 || index + 1 >= args.Count) {
                return null;
            }

            return args[index + 1];
        }

        private IEnumerable<string> GetSourceFiles() {
            if (!Directory.Exists(SourceDirectory)) {
                return Enumerable.Empty<string>();
            }

            return Directory.GetFiles(SourceDirectory, "*", SearchOption.AllDirectories);
        }

        private string GetRelativePath(string sourceFile) {
            return sourceFile.Substring(SourceDirectory.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Script text gets the masks replaced; other files are copied as they are.
        /// </summary>
        private byte[] PrepareFile(string sourceFile) {
            byte[] content = File.ReadAllBytes(sourceFile);
            if (content.Contains((byte)0)) {
                return content;
            }

            string text = System.Text.Encoding.UTF8.GetString(content)
                .Replace(Masks.AppName, AppName)
                .Replace(Masks.SpacelessAppName, SpacelessAppName)
                .Replace(Masks.PluginPath, _applicationPath);
            return System.Text.Encoding.UTF8.GetBytes(text);
        }
    }
}
