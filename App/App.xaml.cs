using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Aurora.Core.Documents;
using Aurora.LoadDialog.Models;
using Aurora.WebView.Helpers;
using CefSharp;
using Common.Infrastructure.Common;
using Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Structs;
using Common.Localizer;
using Common.Loupedeck.Managers;
using Common.MVVM.Helper;
using Common.Plugin;
using Common.WebBrowser.Helpers;
using CyraTo;
using Prism.Events;

namespace Editor
{
    /// <summary>
    /// The program's start.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Subscribes weakly to the browser's events, so the program keeps it.
        /// </summary>
        private WebHelper _webHelper;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            string[] arguments = Environment.GetCommandLineArgs();
            AppStart.InitializeHolders(arguments);
            LoupedeckReceiver.Instance.Start();

            CultureInfo.DefaultThreadCurrentUICulture = Translator.Instance.GetCurrentCulture();
            MonitorInfo.PrimaryDpi = DpiMonitorHelper.GetPrimaryMonitorDPI();
            MonitorInfo.Dpi = MonitorInfo.PrimaryDpi;
            MonitorInfo.MaxSize = new System.Drawing.Size(
                System.Windows.Forms.Screen.AllScreens.Max(s => s.Bounds.Width),
                System.Windows.Forms.Screen.AllScreens.Max(s => s.Bounds.Height));

            if (PluginHelper.Instance.IsSilentStart)
            {
                PluginHelper.Instance.HandleSilentStartup();
                Shutdown();
                return;
            }

            PluginManager.Instance.CheckPluginsUpdate();

            // The browser serves the program's pages through its resource scheme: the tutorial,
            // whose Skip leads on to the landing screen, and purchase, which opens in the
            // program's browser window.
            Cef.Initialize(BrowserHelper.GetCefSettings(new SchemeHandler()));
            _webHelper = new WebHelper(AppStart.SkipTutorial);
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowPurchase>().Subscribe(OnShowPurchase, ThreadOption.UIThread);

            var window = new MainWindow(_webHelper);
            MainWindow = window;
            window.InitializeModel();
            window.Show();

            OpenStartupFiles(arguments);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument?.CleanDocument();
            MiplInit.TearDown();

            base.OnExit(e);
        }

        private void OnShowPurchase()
        {
            _webHelper.ShowPurchase(UrlManager.Instance.UrlPurchase, new List<string>(), false);
        }

        /// <summary>
        /// Files named on the command line open as a project, or else as images. The plugin's
        /// name and the values of its "-MP..." arguments, which PluginManager reads, are no
        /// files.
        /// </summary>
        private static void OpenStartupFiles(string[] arguments)
        {
            string pluginIdArgument = PluginHelper.Instance.GetPluginIdArgument(PluginHelper.Instance.CurrentPlugin);
            var files = new List<string>();
            for (int index = 1; index < arguments.Length; index++)
            {
                if (arguments[index].StartsWith("-MP"))
                {
                    index++;
                }
                else if (arguments[index] != pluginIdArgument)
                {
                    files.Add(arguments[index]);
                }
            }
            if (files.Count == 0)
            {
                return;
            }

            var loadDialogModel = new LoadDialogModel();
            if (loadDialogModel.GetIsDocumentFile(files))
            {
                loadDialogModel.OpenDocument(files.ToArray());
                return;
            }

            var images = ImageFileTypes.GetCorrectImagePathes(files).ToArray();
            if (images.Length > 0)
            {
                loadDialogModel.AddImage(images);
            }
        }
    }
}
