/*
 * Tests exercise program-wide singletons. They cover the navigation manager's notices to
 * ExtraFilterModel and the main window model's bracket shortcut, chosen by the current module.
 * They also cover text translation with the application name and the licence checker's unlicensed
 * state. The first two change the current module and shared commands, so they run in the "Program"
 * collection and put the shared commands back in finally.
 */
using Aurora.Filters.Models;
using Aurora.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Licensing.Models;
using Common.Localizer.Helpers;
using Tests.Filters;
using Xunit;

namespace Tests.Infrastructure
{
    [Collection("Program")]
    public class SharedHoldersTests
    {
        /// <summary>
        /// The filters graph panel enables itself only in the filters graph module, closes on any
        /// other, and comes back when the editor goes back to the module before.
        /// </summary>
        [Fact]
        public void NavigationReachesTheExtraFilterModelAndGoesBack()
        {
            ProgramHolders.Ensure();
            var model = new ExtraFilterModel();
            bool? enabled = null;
            int closed = 0;
            // The callbacks only record the last enabled value and count closes, so the waits
            // below can observe them.
            model.ExtraFilterIsEnabledCahnged = isEnabled => enabled = isEnabled;
            model.ExtraFilterClose = () => closed++;

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.FiltersGraph);
            // Navigation notices may arrive later, so each state is awaited rather than asserted.
            ProgramSetup.WaitFor(() => enabled == true, "the panel is enabled");

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Crop);
            ProgramSetup.WaitFor(() => enabled == false && closed > 0, "the panel is closed");

            // Going back must restore FiltersGraph as the current module and enable the panel
            // again.
            NavigationManager.Instance.NavigateToPreviousModule();
            Assert.Equal(NavigationToViewEnum.FiltersGraph, NavigationManager.Instance.GetCurrentModule());
            ProgramSetup.WaitFor(() => enabled == true, "the panel is enabled again");
            // Keeps the model reachable until the last wait, so garbage collection cannot take it
            // while callbacks are still expected.
            System.GC.KeepAlive(model);
        }

        /// <summary>
        /// The bracket shortcuts of the main window run the brush-size command of the module shown:
        /// the brush one in the brush module, the dodge and burn one in dodge and burn painting.
        /// </summary>
        [Fact]
        public void BrushSizeShortcutRunsTheCommandOfTheModuleShown()
        {
            ProgramHolders.Ensure();
            var modes = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands;
            // A WPF Application is made for the window model; finally clears the static
            // Application.Current by reflection afterwards.
            var application = new System.Windows.Application();
            try
            {
                var window = new MainWindowModel();
                int brush = 0, dodgeBurn = 0;
                // The shared mode commands are given counting actions, so the tuple assertions
                // show which command the shortcut reached.
                modes.IncreaseBrushSize.ActionExecute = () => brush++;
                modes.IncreaseBrushSize.FunctionCanExecute = () => true;
                modes.IncreaseBrushSizeDnB.ActionExecute = () => dodgeBurn++;

                // As the brush tool's navigation does.
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Brush);
                // In the brush module the window's CanExecute is true while the brush command's
                // FunctionCanExecute is true.
                Assert.True(window.IncreaseBrushSizeCanExecute());
                window.IncreaseBrushSizeExecute();
                Assert.Equal((1, 0), (brush, dodgeBurn));

                // As the dodge and burn filter's painting toggle does.
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.DodgeBurnLayerModule);
                window.IncreaseBrushSizeExecute();
                Assert.Equal((1, 1), (brush, dodgeBurn));

                // The window's answer follows the brush command's FunctionCanExecute.
                modes.IncreaseBrushSize.FunctionCanExecute = () => false;
                Assert.False(window.IncreaseBrushSizeCanExecute());
                modes.IncreaseBrushSize.FunctionCanExecute = () => true;
                // The crop module has no brush-size command, so the answer is false even though
                // the brush command could run.
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Crop);
                Assert.False(window.IncreaseBrushSizeCanExecute());
            }
            finally
            {
                // The shared commands keep these delegates after the test, so they are cleared for
                // later tests.
                modes.IncreaseBrushSize.ActionExecute = null;
                modes.IncreaseBrushSize.FunctionCanExecute = null;
                modes.IncreaseBrushSizeDnB.ActionExecute = null;
                typeof(System.Windows.Application).GetProperty("Current").SetValue(null, null);
            }
        }

        [Fact]
        public void TextsAreShownAsWrittenWithTheApplicationsName()
        {
            // Translate leaves this English text as written.
            Assert.Equal("Trial Version", "Trial Version".Translate());
            // ReplaceAppName swaps the <AppName> token for ApplicationHelper's AppName, which must
            // not be empty.
            Assert.Equal("Install " + ApplicationHelper.Instance.AppName + " as a plugin", "Install <AppName> as a plugin".ReplaceAppName());
            Assert.False(string.IsNullOrEmpty(ApplicationHelper.Instance.AppName));
        }

        [Fact]
        public void LicenceCheckerAnswersUnlicensedTrial()
        {
            // Without an activation the checker reports a trial with an empty activation code.
            Assert.True(LicenseChecker.Instance.IsTrial);
            Assert.Equal(string.Empty, LicenseChecker.Instance.ActivationCode);
        }
    }
}
