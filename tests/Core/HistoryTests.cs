using System.Threading.Tasks;
using Aurora.Core.Documents;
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
            Assert.True(document.History.GetCanUndo());

            document.History.Undo();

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
            document.History.Undo();
            Assert.False(document.GetUnsavedChangesPresent());

            document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), 1.5);
            Assert.False(document.History.GetCanRedo());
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

            document.FiltersService.UpdateEffect("Dehaze", Effect(document, "Dehaze", "Amount"), 40);

            Assert.False(document.History.GetCanRedo());
            document.History.Undo();
            Assert.Equal(0, Effect(document, "Dehaze", "Amount").Value);
            Assert.Equal(0, Effect(document, "Exposure", "Exposure").Value);
            Assert.False(document.History.GetCanUndo());
        }
    }
}
