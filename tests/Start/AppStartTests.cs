using Common.Core.Containers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Editor;
using Xunit;

namespace Tests.Start
{
    public class AppStartTests
    {
        [Fact]
        public void HoldersAreSetSoThatPresetsLoadAndRegisteredCommandsRun()
        {
            System.Windows.Application.ResourceAssembly = typeof(AppStart).Assembly;
            AppStart.InitializeHolders(new[] { "App.exe" });

            Assert.NotNull(AppStorages.PresetsStorage);

            var history = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().HistoryCommands;
            bool undone = false;
            history.Undo.ActionExecute = () => undone = true;
            history.Undo.Execute();
            Assert.True(undone);
            Assert.NotNull(EventContainer.EventInstance.EventAggregator);
        }
    }
}
