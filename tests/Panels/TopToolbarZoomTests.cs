using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using Aurora.Core.Documents;
using Aurora.TopToolbar.Models;
using Aurora.TopToolbar.ViewModels;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Logics;
using Editor;
using Xunit;

namespace Tests.Panels
{
    /// <summary>
    /// The top toolbar's zoom (Aurora.TopToolbar) on the current document: a 2000x1500 image in an 800x680 view
    /// (fit area 800x600, fit scale 0.4), zoomed with the toolbar's commands.
    /// </summary>
    [Collection("Program")]
    public class TopToolbarZoomTests
    {
        [Fact]
        public void ZoomStepsRunThroughTheStepListWithTheFitScaleAndStopAtTheMinimum()
        {
            ProgramHolders.Ensure();
            var toolbar = new TopToolbarViewModel();
            var document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            // What the container announces once a document is made, what the document's image
            // storage tells its image state once the image is in (the load itself is not taken
            // here), and what the image view does once it is laid out.
            EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>().Publish(document);
            var imageState = document.ImageStorage.ImageState;
            // The toolbar takes that event on the UI context, which may run it later: wait until
            // it listens to the document's scale.
            var scaleChanged = imageState.GetType().GetField("ScaleChanged", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(SpinWait.SpinUntil(() => (scaleChanged.GetValue(imageState) as Delegate)?.GetInvocationList()
                .Any(d => d.Target is TopToolbarModel) == true, TimeSpan.FromSeconds(10)));
            imageState.UpdateImageState(new Size(2000, 1500), document.ImageStorage.FlipRotateInfo);
            imageState.LoadMode(new System.Windows.Size(800, 680), false);

            var menu = toolbar.ZoomMenuValues;
            var fit = menu.ZoomMenuItemsList[0];
            Assert.Equal("40 %", menu.ZoomValueStr);
            Assert.Same(fit, menu.ZoomMenuItemSelected);

            var steps = new List<string>();
            Action<Action> run = command =>
            {
                command();
                steps.Add(menu.ZoomValueStr + "|" + menu.ZoomMenuItemSelected?.Name);
            };
            run(toolbar.ZoomInCommand.Execute);
            run(toolbar.ZoomInCommand.Execute);
            run(toolbar.ZoomOutCommand.Execute);
            run(toolbar.ZoomOutCommand.Execute);
            run(toolbar.ZoomOutCommand.Execute);
            run(toolbar.ZoomOutCommand.Execute);
            run(toolbar.Zoom100Command.Execute);
            run(toolbar.FitToScreenCommand.Execute);
            // The zoom menu: a percentage entry, then its first entry, Fit to screen.
            run(() => toolbar.ZoomMenuItemCommand.Execute(menu.ZoomMenuItemsList.First(i => i.Name == "200 %")));
            run(() => toolbar.ZoomMenuItemCommand.Execute(fit));

            Assert.Equal(new[]
            {
                "50 %|50 %", "100 %|100 %", "50 %|50 %", "40 %|" + fit.Name, "25 %|25 %", "25 %|25 %",
                "100 %|100 %", "40 %|" + fit.Name, "200 %|200 %", "40 %|" + fit.Name
            }, steps);
            GC.KeepAlive(toolbar);
        }
    }
}
