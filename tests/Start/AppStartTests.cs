using Common.Core.Containers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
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
    }
}
