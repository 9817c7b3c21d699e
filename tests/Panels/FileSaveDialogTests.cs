using System.Collections.Generic;
using Common.FileSaveDialog.ViewModels;
using Common.Infrastructure.Mediators;
using Editor;
using Xunit;

namespace Tests.Panels
{
    /// <summary>
    /// The "save changes before closing?" dialog (042) as the load dialog's CloseApplication opens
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
    }
}
