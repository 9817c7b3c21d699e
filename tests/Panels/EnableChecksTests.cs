using System;
using System.IO;
using System.Linq;
using Aurora.LoadDialog.Models;
using Aurora.Models;
using Aurora.TopMenu.Models;
using Aurora.TopToolbar.ViewModels;
using Common.Core.DataModels;
using Common.Crop.Models;
using Common.Crop.ViewModels;
using Common.Hand.ViewModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Prism.Events;
using Tests.Filters;
using Xunit;

namespace Tests.Panels
{
    /// <summary>
    /// The menus', toolbar's and shortcuts' enable checks on the landing screen and in the editing
    /// module that the program goes to once an image opens.
    /// </summary>
    [Collection("Program")]
    public class EnableChecksTests
    {
        [Fact]
        public void AfterAnImageOpensTheEditingCommandsAreEnabledAndOnTheLandingScreenTheyAreNot()
        {
            ProgramHolders.Ensure();
            var application = new System.Windows.Application();
            try
            {
                // What the main window's menu, toolbar and shortcuts read.
                var file = new FileMenuModel();
                var edit = new EditMenuModel();
                var filters = new FiltersMenuModel();
                var layers = new LayersMenuModel();
                var tools = new ToolsMenuModel();
                var image = new ImageMenuModel();
                var toolbar = new TopToolbarViewModel();
                var landing = new LoadDialogModel();
                var shortcuts = new MainWindowModel();

                var document = new (string, Func<bool>)[]
                {
                    ("save", landing.GetCanSaveDocument), ("export", file.GetCanExecuteDocumentCommand),
                    ("export key", shortcuts.ExportCanExecute), ("print key", shortcuts.PrintCanExecute),
                    ("create preset", filters.GetCanCreatePreset), ("reset all", filters.GetCanResetAll),
                    ("expand all", filters.GetCanExpandeAll), ("collapse all", filters.GetCanCollapseAll),
                    ("adjustment layer", layers.GetCanAddAdjustmentLayer), ("image layer", layers.GetCanAddImageLayer),
                    ("rotate", image.GetCanRotateCW), ("flip", image.GetCanFlipHorizontal), ("rotate key", shortcuts.CanRotateRightExecute),
                    ("crop tool", tools.GetCanNavigateOnCropMode), ("brush tool", tools.GetCanNavigateOnBrushMode),
                    ("gradient tool", tools.GetCanNavigateOnGradientMode), ("radial tool", tools.GetCanNavigateOnRadialMode),
                    ("crop key", shortcuts.CropCanExecute), ("toolbar zoom in", toolbar.ZoomInCommand.CanExecute),
                    ("toolbar fit", toolbar.FitToScreenCommand.CanExecute), ("toolbar compare", toolbar.CompareCommand.CanExecute),
                    ("toolbar crop", () => toolbar.CropCommand.CanExecute(true)), ("full screen key", shortcuts.GetFullScreenCanExecute),
                };
                Func<string[]> enabled = () => document.Where(c => c.Item2()).Select(c => c.Item1).ToArray();

                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Landing);
                Assert.True(landing.CanLoadFile());
                Assert.Empty(enabled());

                // The container announces the document, then goes to the editing module; the
                // models read that navigation before this test's own handler does.
                var workspace = new System.Threading.ManualResetEventSlim();
                EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>()
                    .Subscribe(module => { if (module == NavigationToViewEnum.Workspace) workspace.Set(); }, ThreadOption.PublisherThread, true);
                var opened = ProgramSetup.NewDocument();
                Assert.True(workspace.Wait(TimeSpan.FromSeconds(20)));
                // The main window shows the editing module's view, as it does for Workspace.
                var hand = new HandViewModel();
                hand.OnNavigateTo(opened);
                Assert.Equal(NavigationToViewEnum.Workspace, NavigationManager.Instance.GetCurrentModule());
                Assert.True(landing.CanLoadFile());
                Assert.True(toolbar.OpenCommand.CanExecute());
                Assert.Equal(document.Select(c => c.Item1), enabled());

                // A step to undo, then one to redo, from the menu and the toolbar alike.
                Assert.False(edit.GetCanUndoInHistory());
                var exposure = opened.LayersManager.CurrentLayer.FiltersGroup.Filters.First(f => f.Name == "Exposure").Effects.First();
                opened.FiltersService.UpdateEffect("Exposure", exposure, 1.5);
                Assert.True(edit.GetCanUndoInHistory());
                Assert.True(toolbar.UndoCommand.CanExecute());
                toolbar.UndoCommand.Execute();
                Assert.True(edit.GetCanRedoInHistory());
                Assert.True(shortcuts.RedoCanExecute());

                // The toolbar's crop shows checked in the crop view; the brush tool takes the
                // brush-size keys and leads on to the other tools.
                toolbar.CropCommand.Execute(true);
                Assert.True(toolbar.IsCropChecked);
                toolbar.CropCommand.Execute(false);
                Assert.Equal(NavigationToViewEnum.Workspace, NavigationManager.Instance.GetCurrentModule());
                tools.NavigateOnBrushMode();
                Assert.True(shortcuts.IncreaseBrushSizeCanExecute());
                Assert.True(tools.GetCanNavigateOnGradientMode());

                // The crop's Done and Cancel, and the full-screen preview's close (HandWindow),
                // lead back to the editing module, where the crop, rotation and preview are
                // enabled again.
                var cropToolbar = new CropToolbarViewModel();
                var crop = new CropImageModel { GetActualCropAdjustment = () => new CropAdjustment { CropSize = new System.Drawing.Size(80, 60), CropCenter = new System.Drawing.Point(40, 30) } };
                var modes = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands;
                foreach (Action leaveCrop in new Action[] { modes.CropDone.Execute, cropToolbar.CancelCommand.Execute })
                {
                    toolbar.CropCommand.Execute(true);
                    hand.OnNavigateFrom();
                    crop.NavigateTo(opened);
                    leaveCrop();
                    ProgramSetup.WaitFor(() => NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.Workspace, "back in the editing module");
                    hand.OnNavigateTo(opened);
                    Assert.Equal(document.Select(c => c.Item1), enabled());
                }
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.FullscreenView);
                hand.OnNavigateFrom();
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.GraphicsView);
                hand.OnNavigateTo(opened);
                Assert.Equal(document.Select(c => c.Item1), enabled());
            }
            finally
            {
                typeof(System.Windows.Application).GetProperty("Current").SetValue(null, null);
            }
        }
    }
}
