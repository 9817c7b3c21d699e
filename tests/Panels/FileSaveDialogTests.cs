using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Aurora.LoadDialog.Models;
using Aurora.LoadDialog.ViewModels;
using Aurora.Models;
using Common.FileSaveDialog.ViewModels;
using Common.FileSaveDialog.Views;
using Common.Infrastructure.Mediators;
using Editor;
using Xunit;

namespace Tests.Panels
{
    /// <summary>
    /// The "save changes before closing?" dialog (Common.FileSaveDialog) as the load dialog's CloseApplication opens
    /// it: the shared Save and Close commands stand for the load dialog's handlers, the close
    /// callback for its model's Close. A save that leaves work unsaved must not close the program.
    /// </summary>
    [Collection("Program")]
    public class FileSaveDialogTests
    {
        [Theory]
        [InlineData("Save", true, "dialog closed,save,close asked again")]
        [InlineData("Save", false, "dialog closed,save,program closed")]
        [InlineData("DontSave", true, "dialog closed,program closed")]
        [InlineData("Cancel", true, "dialog closed")]
        public void AnswerClosesTheProgramOnlyWhenNothingIsLost(string answer, bool saveCancelled, string expected)
        {
            ProgramHolders.Ensure();
            var files = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;
            var steps = new List<string>();
            bool unsaved = true;
            System.Action closeProgram = () => steps.Add("program closed");
            System.Action save = files.Save.ActionExecute, close = files.Close.ActionExecute;
            files.Save.ActionExecute = () => { steps.Add("save"); unsaved = saveCancelled; };
            // CloseApplication: asks again while changes are unsaved, else closes.
            files.Close.ActionExecute = () =>
            {
                if (unsaved) steps.Add("close asked again");
                else closeProgram();
            };

            var dialog = new FileSaveDialogViewModel("photo.mpaur2", closeProgram);
            dialog.RequestClose += () => steps.Add("dialog closed");
            var command = answer == "Save" ? dialog.SaveCommand : answer == "DontSave" ? dialog.DontSaveCommand : dialog.CancelCommand;
            try
            {
                command.Execute();
            }
            finally
            {
                files.Save.ActionExecute = save;
                files.Close.ActionExecute = close;
            }

            Assert.Equal(expected, string.Join(",", steps));
        }
    
        /// <summary>
        /// The main window's close (MainWindowModel.CloseCommand, the path of File > Exit) with an
        /// adjustment unsaved asks, over the main window, to save that document; Cancel leaves the
        /// program and its document open.
        /// </summary>
        [Fact]
        public async Task CloseWithUnsavedChangesAsksToSave()
        {
            ProgramHolders.Ensure();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "t-close-" + System.Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            var document = await ProgramHolders.OpenImage(folder);
            var exposure = document.LayersManager.CurrentLayer.FiltersGroup.Filters.First(f => f.Name == "Exposure").Effects.First(e => e.ParamName == "Exposure");
            document.FiltersService.UpdateEffect("Exposure", exposure, 1.5);
            // The start's first module handles File > Exit; its file dialogs need a display, so
            // only its model is made, and its handler joined as its constructor joins it.
            var loadDialog = (LoadDialogViewModel)FormatterServices.GetUninitializedObject(typeof(LoadDialogViewModel));
            typeof(LoadDialogViewModel).GetField("_model", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(loadDialog, new LoadDialogModel());
            var files = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;
            System.Action close = files.Close.ActionExecute;
            files.Close.ActionExecute = (System.Action)System.Delegate.CreateDelegate(typeof(System.Action), loadDialog, "CloseApplication");
            var application = new System.Windows.Application { MainWindow = new System.Windows.Window() };
            var asked = new List<FileSaveDialogView>();
            System.Action<System.Windows.Window> answer = dialog =>
            {
                asked.Add((FileSaveDialogView)dialog);
                ((FileSaveDialogViewModel)dialog.DataContext).CancelCommand.Execute();
            };
            // The test-only window's event and state, which WPF's own window does not have.
            EventInfo dialogShown = typeof(System.Windows.Window).GetEvent("DialogShown");
            PropertyInfo isClosed = typeof(System.Windows.Window).GetProperty("IsClosed");
            dialogShown.AddEventHandler(null, answer);
            try
            {
                new MainWindowModel().CloseCommand();
            }
            finally
            {
                dialogShown.RemoveEventHandler(null, answer);
                files.Close.ActionExecute = close;
                // WPF never drops its application; here later tests must not find one.
                typeof(System.Windows.Application).GetProperty("Current").SetValue(null, null);
                System.IO.Directory.Delete(folder, true);
            }

            var shown = Assert.Single(asked);
            Assert.Same(application.MainWindow, shown.Owner);
            Assert.Contains(document.Name, ((FileSaveDialogViewModel)shown.DataContext).Message);
            Assert.True((bool)isClosed.GetValue(shown));
            Assert.False((bool)isClosed.GetValue(application.MainWindow));
            Assert.NotNull(document.HistoryManager);
        }
    }
}
