/*
 * Drives the tools menu and the transform, clone stamp and erase modules against a new document
 * from ProgramSetup, calling each module's navigate, stroke or move methods as the image view
 * would. The constructor records the module shown, and Dispose navigates back to it, so tests
 * sharing the "Program" collection start from the same module. Results are read from the
 * document's layers manager, and changes that may come later are awaited with ProgramSetup.WaitFor
 * rather than asserted at once.
 */
using System;
using System.Linq;
using System.Windows;
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.UserControls.Controls.Models;
using Common.UserControls.Controls.ViewModels;
using Tests.Filters;
using Xunit;

namespace Tests.Tools
{
    /// <summary>
    /// The tools menu (clone and stamp, erase, transform) and the modules the main window shows
    /// for them, each driven as the image view drives it.
    /// </summary>
    [Collection("Program")]
    public class ToolsMenuTests : IDisposable
    {
        private readonly AuroraImageDocument _document;
        /// <summary>
        /// The module shown when the test began, which Dispose restores.
        /// </summary>
        private readonly NavigationToViewEnum _module;

        public ToolsMenuTests()
        {
            ProgramHolders.Ensure();
            _document = ProgramSetup.NewDocument();
            _module = NavigationManager.Instance.GetCurrentModule();
        }

        public void Dispose()
        {
            NavigationManager.Instance.NavigateToModule(_module);
        }

        [Fact]
        public void ToolsMenuEntryGoesToItsModuleAndIsTicked()
        {
            var tools = new ToolsViewModel();

            tools.TransformToolsModeCommand.Execute();

            Assert.Equal(NavigationToViewEnum.Transform, NavigationManager.Instance.GetCurrentModule());
            // The navigation is checked at once, but the entry's tick is awaited, so it may be set
            // after the command returns.
            ProgramSetup.WaitFor(() => tools.ToolsModesPopupMenu.Single(i => i.View == NavigationToViewEnum.Transform).IsChecked, "the entry is ticked");
        }

        [Fact]
        public void TransformDragMovesTheLayer()
        {
            var transform = new TransformModel();
            ILayer layer = _document.LayersManager.CurrentLayer;

            transform.NavigateTo(_document);
            transform.StartMove(new Point(10, 10));
            transform.Move(new Point(25, 14));
            transform.StopMove();
            transform.NavigateFrom();

            // The layer's offset is the drag's travel: (25 - 10, 14 - 10) = (15, 4), compared to
            // six decimal places.
            Assert.Equal(15, layer.TransformMatrix.OffsetX, 6);
            Assert.Equal(4, layer.TransformMatrix.OffsetY, 6);
        }

        [Fact]
        public void CloneStampAndEraseEachLeaveANewLayer()
        {
            // Each tool is expected to add one layer, so the awaited counts count + 1 and count +
            // 2 are measured from this starting number.
            int count = _document.LayersManager.Layers.Count;
            var clone = new CloneStampModel();
            clone.NavigateTo(_document);
            clone.StartStroke(new Point(10, 10));
            clone.StopStroke();
            clone.StartStroke(new Point(40, 30));
            clone.Stroke(new Point(45, 30));
            clone.StopStroke();
            clone.NavigateFrom();
            ProgramSetup.WaitFor(() => _document.LayersManager.Layers.Count == count + 1, "the stamped layer is added");

            var erase = new EraseModel();
            erase.NavigateTo(_document);
            erase.StartStroke();
            erase.Stroke(new Point(40, 30));
            erase.StopStroke();
            // The erase mask is awaited while the tool is still open; the added layer is only
            // awaited after NavigateFrom.
            ProgramSetup.WaitFor(() => _document.LayersManager.Layers.Any(l => l.Mask != null && l.Name == _document.LayersManager.CurrentLayer.Name), "the erase mask is stored");
            erase.NavigateFrom();
            ProgramSetup.WaitFor(() => _document.LayersManager.Layers.Count == count + 2, "the erased layer is added");
        }
    }
}
