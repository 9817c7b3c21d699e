/*
 * Each test opens an image through the inherited OpenImage and makes one or two exposure or dehaze
 * adjustments through FiltersService. It then steps the document's history back and forth and
 * checks the effect values, the can-undo and can-redo flags and the unsaved-changes flag. The last
 * test goes through TopToolbarViewModel instead of calling History directly. It waits for the
 * toolbar's history list to fill, then picks an entry from it.
 */
using System.Linq;
using System.Threading.Tasks;
using Aurora.Core.Documents;
using Aurora.TopToolbar.ViewModels;
using Tests.Filters;
using Xunit;

namespace Tests.Core
{
    [Collection("Program")]
    public class HistoryTests : CoreProgram
    {
        [Fact]
        public async Task AdjustmentIsUndoneAndRedone()
        {
            AuroraImageDocument document = await OpenImage();
            document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), 1.5);
            // A single adjustment is enough to leave a step to undo.
            Assert.True(document.History.GetCanUndo());

            document.History.Undo();

            // Undoing the only step brings the effect back to 0. The document must then count as
            // unchanged, because it is back at its opened state.
            Assert.Equal(0, Effect(document, "Exposure", "Exposure").Value);
            Assert.False(document.GetUnsavedChangesPresent());
            Assert.True(document.History.GetCanRedo());

            document.History.Redo();

            Assert.Equal(1.5, Effect(document, "Exposure", "Exposure").Value);
            Assert.True(document.GetUnsavedChangesPresent());
        }

        [Fact]
        public async Task StepsPastEitherEndAreNotTaken()
        {
            AuroraImageDocument document = await OpenImage();
            Assert.False(document.History.GetCanUndo());
            // Undo with an empty history has to do nothing, so the unsaved-changes flag stays
            // clear.
            document.History.Undo();
            Assert.False(document.GetUnsavedChangesPresent());

            document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), 1.5);
            Assert.False(document.History.GetCanRedo());
            // Redo with nothing to redo must leave the value at 1.5 rather than change it.
            document.History.Redo();

            Assert.Equal(1.5, Effect(document, "Exposure", "Exposure").Value);
            Assert.True(document.History.GetCanUndo());
        }

        [Fact]
        public async Task NewStepAfterUndoDropsTheRedoStep()
        {
            AuroraImageDocument document = await OpenImage();
            document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), 1.5);
            document.History.Undo();

            // A new adjustment made after an undo replaces the undone exposure step. A single Undo
            // then empties the history, so both effects read 0 and nothing is left to undo.
            document.FiltersService.UpdateEffect("Dehaze", Effect(document, "Dehaze", "Amount"), 40);

            Assert.False(document.History.GetCanRedo());
            document.History.Undo();
            Assert.Equal(0, Effect(document, "Dehaze", "Amount").Value);
            Assert.Equal(0, Effect(document, "Exposure", "Exposure").Value);
            Assert.False(document.History.GetCanUndo());
        }

        /// <summary>
        /// A step picked in the toolbar's history list takes the document back to it.
        /// </summary>
        [Fact]
        public async Task StepPickedInTheHistoryListIsTaken()
        {
            var toolbar = new TopToolbarViewModel();
            AuroraImageDocument document = await OpenImage();
            document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), 1.5);
            document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), -1.0);
            // The list fills asynchronously, so the test polls until it shows three entries: the
            // opening state and the two exposure steps.
            ProgramSetup.WaitFor(() => toolbar.HistorySteps.Count == 3, "the list shows the opening and both steps");

            // Entry 1 is the first step (exposure 1.5). Picking it undoes the -1.0 step and leaves
            // that step to redo.
            toolbar.SelectedHistoryStep = toolbar.HistorySteps[1];

            Assert.Equal(1.5, Effect(document, "Exposure", "Exposure").Value);
            Assert.True(document.History.GetCanRedo());
        }
    }
}
