/*
 * Works out once per process which host plugin the application serves and whether it starts
 * silently. It checks the command-line arguments first and falls back to the parent process name.
 * The constructor's Init sets the plugin list, scans the arguments, then derives the silent flag,
 * so all properties are settled before first read. HandleSilentStartup later acts on that state,
 * copying the settings-folder presets file when Lightroom is enabled and a preset destination is
 * given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Infrastructure.Common.ProcessHelper;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Plugin.Enums;

namespace Common.Plugin
{
    public class PluginHelper
    {
        private static object syncRoot = new object();
        private static PluginHelper _instance;
        private List<string> _args;
        private bool _isExternalEditor;
        private bool _isSilentStart;
        private List<PluginEnum> _plugins;
        private PluginEnum _currentPlugin;

        internal List<PluginEnum> Plugins => _plugins;

        public bool IsExternalEditor => _isExternalEditor;

        public bool IsSilentStart => _isSilentStart;

        public PluginEnum CurrentPlugin => _currentPlugin;

        public bool IsPluginMode => CurrentPlugin != PluginEnum.None;

        public static PluginHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                            _instance = new PluginHelper();
                    }
                }

                return _instance;
            }
        }

        private PluginHelper()
        {
            Init();
        }

        private void Init()
        {
            _plugins = new List<PluginEnum> { PluginEnum.Photoshop, PluginEnum.Lightroom };
            // InitCurrentPlugin reads Plugins and fills _args, so it must follow the list setup
            // and come before the silent check below.
            InitCurrentPlugin();
            // The start is silent when the detected plugin lacks its permission or is a Lightroom
            // preset run. With no plugin, IsPluginEnabled returns true and IsSilentStartup returns
            // false, so the flag is false.
            _isSilentStart = !IsPluginEnabled(_currentPlugin) || IsSilentStartup(_currentPlugin);
        }

        public void HandleSilentStartup()
        {
            if (!IsPluginEnabled(_currentPlugin))
                return;

            switch (_currentPlugin)
            {
                case PluginEnum.Photoshop:
                    break;
                case PluginEnum.Lightroom:
                    {
                        // The value after "-preset" is the destination. For the arguments exe,
                        // lightroom, -preset, out.xml the index is 2 and out.xml is used; a
                        // missing or trailing flag returns without copying.
                        int index = _args.ToList().IndexOf("-preset");
                        if (index < 0 || index + 1 >= _args.Count)
                            return;
                        string destFileName = _args.ElementAt(index + 1);
                        string presetPath = Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, "presets.xml");
                        try
                        {
                            // File.Copy without overwrite throws when the destination exists or
                            // the source is missing; any failure is swallowed and the method just
                            // returns.
                            File.Copy(presetPath, destFileName);
                        }
                        catch
                        {
                            return;
                        }
                        break;
                    }
            }
        }

        internal string GetPluginIdArgument(PluginEnum plugin)
        {
            switch (plugin)
            {
                case PluginEnum.Photoshop:
                    return "photoshop";

                case PluginEnum.Lightroom:
                    return "lightroom";

                default:
                    return string.Empty;
            }
        }

        private void InitCurrentPlugin()
        {
            // GetCommandLineArgs puts the executable path first. An id must match an argument
            // exactly, and the first plugin in list order wins, so Photoshop beats Lightroom when
            // both appear.
            _args = Environment.GetCommandLineArgs().ToList();
            foreach (var plugin in Plugins)
            {
                if (_args.Contains(GetPluginIdArgument(plugin)))
                {
                    _currentPlugin = plugin;
                    break;
                }
            }

            if (_currentPlugin == PluginEnum.None)
            {
                // With no id argument, a parent process named exactly Lightroom marks an
                // external-editor launch; any other or empty name leaves the plugin unset.
                string processName = ProcessHelper.GetCurrentProcessParent();
                if (string.IsNullOrEmpty(processName))
                    return;

                if (processName == "Lightroom")
                {
                    _currentPlugin = PluginEnum.Lightroom;
                    _isExternalEditor = true;
                }
            }
        }

        internal bool IsPluginEnabled(PluginEnum plugin)
        {
            switch (plugin)
            {
                case PluginEnum.Photoshop:
                    return ApplicationHelper.Instance.IsEnabled(PermissionEnum.PluginPhotoshop);

                case PluginEnum.Lightroom:
                    return ApplicationHelper.Instance.IsEnabled(PermissionEnum.PluginLightroom);

                default:
                    return true;
            }
        }

        private bool IsSilentStartup(PluginEnum plugin)
        {
            return plugin == PluginEnum.Lightroom && _args.Contains("-preset");
        }
    }
}
