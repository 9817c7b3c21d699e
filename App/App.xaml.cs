using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using Aurora.Core.Documents;
using Aurora.LoadDialog.Models;
using Common.Infrastructure.Common;
using Common.Localizer;
using Common.Loupedeck.Managers;
using Common.MVVM.Helper;
using Common.Plugin;
using CyraTo;

namespace Editor
{
    /// <summary>
    /// The program's start.
    /// </summary>
    public partial class App : Application
    {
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

            var window = new MainWindow();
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

        /// <summary>
        /// Files named on the command line open as a project, or else as images.
        /// </summary>
        private static void OpenStartupFiles(string[] arguments)
        {
            var files = arguments.Skip(1).ToArray();
            if (files.Length == 0)
            {
                return;
            }

            var loadDialogModel = new LoadDialogModel();
            if (loadDialogModel.GetIsDocumentFile(files))
            {
                loadDialogModel.OpenDocument(files);
                return;
            }

            var images = ImageFileTypes.GetStartupCorrectImagesPathes(arguments.ToList()).ToArray();
            if (images.Length > 0)
            {
                loadDialogModel.AddImage(images);
            }
        }
    }
}
