using System.Reflection;
using Aurora.LoadDialog.Models;
using Aurora.WebView.Helpers;
using Common.Core.Containers;
using Common.Core.Models.Settings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Settings;
using Common.WebBrowser.Interfaces;
using Editor;
using Xunit;

namespace Tests.Start
{
    [Collection("Program")]
    public class AppStartTests
    {
        [Fact]
        public void HoldersAreSetSoThatPresetsLoadAndRegisteredCommandsRun()
        {
            // Runs Editor.AppStart.InitializeHolders once for the whole run.
            ProgramHolders.Ensure();

            Assert.NotNull(AppStorages.PresetsStorage);
            Assert.NotNull(EventContainer.EventInstance.EventAggregator);

            var history = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().HistoryCommands;
            var undo = history.Undo.ActionExecute;
            bool undone = false;
            history.Undo.ActionExecute = () => undone = true;
            try
            {
                history.Undo.Execute();
            }
            finally
            {
                history.Undo.ActionExecute = undo;
            }
            Assert.True(undone);
        }

        /// <summary>
        /// A first start shows the tutorial. The page's Skip (its script object's skipPcView,
        /// handed on by the start's browser helper) stores that the tutorial was shown and leads
        /// to the landing screen, where File > Open is enabled; the next start goes there directly.
        /// </summary>
        [Fact]
        public void TutorialSkipIsStoredAndLeadsToTheLandingScreen()
        {
            ProgramHolders.Ensure();
            CommonSettings.Instance.TutorialShowed = false;
            // What File > Open's check reads (the landing screen's view model hands it on).
            var landing = new LoadDialogModel();
            NavigationManager.Instance.NavigateToModule(AppStart.FirstModule);
            Assert.Equal(NavigationToViewEnum.Tutorial, NavigationManager.Instance.GetCurrentModule());
            Assert.False(landing.CanLoadFile());

            var browser = new WebHelper(AppStart.SkipTutorial);
            var settings = (IWebBrowserSettings)typeof(WebHelper).GetField("_webBrowserSettings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(browser);
            object page = settings.CefJsObjectContainer.GetCefJsObject();
            page.GetType().GetMethod("skipPcView").Invoke(page, new object[] { "skip" });

            Assert.Equal(NavigationToViewEnum.Landing, NavigationManager.Instance.GetCurrentModule());
            Assert.True(landing.CanLoadFile());
            var stored = new LoaderSettings();
            Assert.True(stored.Load() && stored.TutorialShowed);
            Assert.Equal(NavigationToViewEnum.Landing, AppStart.FirstModule);
        }
    }
}
