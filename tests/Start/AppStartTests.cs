using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using Aurora.Core.Documents;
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

        /// <summary>
        /// A first start from a host (plugin mode's command line): the tutorial comes first, then
        /// the start hands the image, not the host's name or the -MP argument's value, to the
        /// loading module. (The main window makes the landing screen's view at its start, which
        /// joins File > Exit; that view's file dialogs need a display and the exit path WPF's
        /// dispatcher, so neither runs here.)
        /// </summary>
        [Fact]
        public void FirstStartWithAnImageOnTheCommandLineLoadsItAfterTheTutorial()
        {
            ProgramHolders.Ensure();
            CommonSettings.Instance.TutorialShowed = false;
            string image = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N") + ".tif");
            string result = image + "-edit.tif";
            using (var bitmap = new Bitmap(8, 6))
            {
                bitmap.Save(image, ImageFormat.Tiff);
                bitmap.Save(result, ImageFormat.Tiff);
            }
            try
            {
                NavigationManager.Instance.NavigateToModule(AppStart.FirstModule);
                Assert.Equal(NavigationToViewEnum.Tutorial, NavigationManager.Instance.GetCurrentModule());
                var arguments = new[] { "App.exe", "photoshop", image, "-MPResPath", result };
                typeof(App).GetMethod("OpenStartupFiles", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { arguments });
                Assert.Equal(NavigationToViewEnum.ImageLoadingView, NavigationManager.Instance.GetCurrentModule());
                Assert.Equal(new[] { image }, AuroraImageDocumentContainer.Instance.CurrentImageDocument.ImagePathsToLoad);
            }
            finally
            {
                CommonSettings.Instance.TutorialShowed = true;
                File.Delete(image);
                File.Delete(result);
            }
        }
    }
}
