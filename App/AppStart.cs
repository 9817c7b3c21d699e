using System.Drawing;
using Aurora.Core.Logics;
using Common.Core.Containers;
using Common.Core.Containers.Models;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Settings;
using Common.Plugin;

namespace Editor
{
    /// <summary>
    /// The start's steps that need no window, in the order the holders ask for: the event
    /// aggregator and the command containers first, then the application's identity, the plugin
    /// launch state and the app-wide stores.
    /// </summary>
    public static class AppStart
    {
        /// <summary>
        /// Runs on the UI thread, so that ThreadOption.UIThread subscriptions find its dispatcher.
        /// </summary>
        public static void InitializeHolders(string[] arguments)
        {
            EventContainer.EventInstance.Initialize();
            CommandMediatorContainer.Instance.Register<ICommonCommandMediatorContainer>(new AuroraCommandMediatorContainer());

            ApplicationHelper.Instance.ApplicationID = ApplicationIDEnum.Aurora;
            ApplicationHelper.Instance.ApplicationVersion = ApplicationVersionEnum.Standard;

            PluginManager.Instance.Initialize(arguments);

            var loaderApp = new LoaderApp();
            AppStorages.LoaderApp = loaderApp;
            loaderApp.InitAppStorages(new AuroraGroupPresetDataProvider());
            // The same processing settings as the presets list view, whose presets these are; the
            // batch merges each bracket group into one image.
            AppStorages.AppSettings = new AppSettings
            {
                IsRawDevelopApplyInLoadImage = true,
                ProcessingSettings = new ProcessingSettings(Color.FromArgb(27, 27, 27), ".maup", ".maupack")
            };
        }

        /// <summary>
        /// The main window's first module: the tutorial until its Skip is pressed once, then the
        /// landing screen.
        /// </summary>
        public static NavigationToViewEnum FirstModule =>
            CommonSettings.Instance.TutorialShowed ? NavigationToViewEnum.Landing : NavigationToViewEnum.Tutorial;

        /// <summary>
        /// The tutorial page's Skip: remembered in the settings, and the landing screen follows.
        /// </summary>
        public static void SkipTutorial(string parameter)
        {
            CommonSettings.Instance.TutorialShowed = true;
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Landing);
        }
    }
}
