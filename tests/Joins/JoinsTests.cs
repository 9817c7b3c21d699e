/*
 * Tests check that commands from the shared command mediator container reach their effects:
 * published events, changed settings, the current module and a filter model's state. Start sets up
 * the program holders and returns the container. StartWithToolbar also runs the toolbar mediator
 * model so the panel-visibility commands are bound. OpenImage reuses a document already open in
 * the container and republishes it. Every test subscribes to the aggregator's events and
 * unsubscribes in finally, and restores any setting it changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Media;
using Aurora.Core.Documents;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels;
using Aurora.Filters.ViewModels.Filters;
using Aurora.TopToolbar.Models;
using Common.Core.Containers;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Models.Settings;
using Common.Crop.ViewModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Settings;
using CyraTo;
using Editor;
using Xunit;
using Bitmap = System.Drawing.Bitmap;

namespace Tests.Joins
{
    /// <summary>
    /// Each command the user's click or key executes reaches the code that does its work.
    /// </summary>
    [Collection("Program")]
    public class JoinsTests
    {
        /// <summary>
        /// ProgramHolders.Ensure must run before the mediator container is asked for the common
        /// mediator.
        /// </summary>
        private static ICommonCommandMediatorContainer Start()
        {
            ProgramHolders.Ensure();
            return CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        /// <summary>
        /// The toolbar binds the panel commands, as TopToolbarViewModel does.
        /// </summary>
        private static PanelsVisibiltyCommandManager StartWithToolbar()
        {
            // The panel-visibility commands do nothing until the toolbar mediator model has been
            // executed with a toolbar model.
            var panels = Start().PanelsVisibilityCommands;
            new TopToolbarMediatorModel().ExecuteModel(new TopToolbarModel());
            return panels;
        }

        [Fact]
        public void CropDoneAppliesTheCropAndCropRotateTurnsTheToolbarAngle()
        {
            var modes = Start().ModesCommands;
            var toolbar = new CropToolbarViewModel();
            var events = EventContainer.EventInstance.EventAggregator;
            bool? applied = null;
            double? angle = null;
            // Prism's default Subscribe delivers on the publisher thread, so applied and angle are
            // set during Execute.
            var appliedToken = events.GetEvent<CropExecuteEvent>().Subscribe(apply => applied = apply);
            var angleToken = events.GetEvent<CropAngleChangingEvent>().Subscribe(a => angle = a);
            try
            {
                // Crop done publishes CropExecuteEvent with true, meaning apply.
                modes.CropDone.Execute();
                Assert.True(applied);

                // Each turn of the dial adds to the angle the toolbar holds.
                modes.CropRotate.Execute(2.4);
                Assert.Equal(2.4, angle.Value, 6);
                modes.CropRotate.Execute(-0.4);
                Assert.Equal(2.0, angle.Value, 6);
                Assert.Equal(2.0, toolbar.Angle, 6);
            }
            finally
            {
                events.GetEvent<CropExecuteEvent>().Unsubscribe(appliedToken);
                events.GetEvent<CropAngleChangingEvent>().Unsubscribe(angleToken);
            }
        }

        /// <summary>
        /// The current document with an opened image: an 80x60 image is opened through the
        /// container, as the open dialog does, unless one is open already. Announced again, as
        /// the container does after a load, for the models made since.
        /// </summary>
        private static IImageDocument OpenImage()
        {
            var container = AuroraImageDocumentContainer.Instance;
            // An open image is recognised by a current layer. LayersManager may be null before any
            // load, so the check uses null-conditional access.
            if (container.CurrentImageDocument.LayersManager?.CurrentLayer == null)
            {
                var dir = Path.Combine(Path.GetTempPath(), "joins-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                // Loading ends with HideProgress, which sets the event the wait below blocks on.
                var loaded = new ManualResetEventSlim();
                var hideProgress = EventContainer.EventInstance.EventAggregator.GetEvent<HideProgress>();
                var token = hideProgress.Subscribe(loaded.Set);
                try
                {
                    var path = Path.Combine(dir, "a.png");
                    // An 80x60 blank bitmap is written to the temporary folder as the file to
                    // open.
                    using (var bitmap = new Bitmap(80, 60)) bitmap.Save(path);
                    container.CreateImage(new List<KeyValuePair<string, float>> { new KeyValuePair<string, float>(path, 0f) }, new HDRSettingWrapper());
                    // If no HideProgress arrives within 30 seconds, the test fails instead of
                    // hanging.
                    Assert.True(loaded.Wait(TimeSpan.FromSeconds(30)));
                }
                finally
                {
                    hideProgress.Unsubscribe(token);
                    // The folder is deleted only after the load has finished or timed out.
                    Directory.Delete(dir, true);
                }
            }
            var document = container.CurrentImageDocument;
            Assert.NotNull(document.LayersManager.CurrentLayer);
            // Republishing NewDocumentCreated lets view models made after the first load, such as
            // a test's filters panel, take up the document.
            EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>().Publish(document);
            return document;
        }

        [Fact]
        public void LensFixesSetTheirAmountOnTheCurrentLayer()
        {
            var image = Start().ImageCommands;
            var events = EventContainer.EventInstance.EventAggregator;
            var changes = new List<DevelopParametersChangedParameters>();
            var token = events.GetEvent<DevelopParametersChanged>().Subscribe(changes.Add);
            try
            {
                OpenImage();

                // Each command publishes a DevelopParametersChanged carrying its type and the
                // value passed.
                image.FixLensDistortion.Execute(0.25);
                image.RemoveChromaticAberration.Execute(0.5);
                image.Defringe.Execute(0.75);

                // Values are formatted in the invariant culture, so 0.25 reads "0.25" whatever the
                // machine's locale; the order of the list is the order of the commands.
                Assert.Equal(new[] { "LensCorrection=0.25", "ChromaticAberration=0.5", "Defringe=0.75" },
                    changes.Select(c => c.Type + "=" + c.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                // The corrections are for raw images; the opened PNG is none.
                Assert.False(image.FixLensDistortion.CanExecute());
            }
            finally
            {
                events.GetEvent<DevelopParametersChanged>().Unsubscribe(token);
            }
        }

        [Fact]
        public void DodgeAndBurnDoneLeavesPaintingButNeverStartsIt()
        {
            var modes = Start().ModesCommands;
            var filters = new FiltersGroupViewModel();
            var document = OpenImage();
            // Starting from the Workspace module lets the test show that Done, when not painting,
            // leaves the current module unchanged.
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Workspace);
            document.FiltersService.AddFilter("DodgeBurnAdjustmentLayer", "Dodge & Burn");
            // The filters panel rebuilds its filters on the UI context.
            Assert.True(SpinWait.SpinUntil(() => filters.Filters?.OfType<DodgeBurnViewModel>().Any() == true, TimeSpan.FromSeconds(10)));
            var dodgeBurn = filters.Filters.OfType<DodgeBurnViewModel>().First();
            var model = (DodgeBurn)dodgeBurn.GetModel();

            // Painting has not started, so Done must neither start it nor change module.
            modes.DodgeAndBurnDone.Execute();
            Assert.Equal(NavigationToViewEnum.Workspace, NavigationManager.Instance.GetCurrentModule());

            // Only the filter's own command starts painting; Done then ends it.
            dodgeBurn.StartPaintingCommand.Execute();
            Assert.True(model.IsDodgeBurnMode);
            modes.DodgeAndBurnDone.Execute();
            Assert.False(model.IsDodgeBurnMode);
        }

        [Fact]
        public void ChangeBackgroundSelectsSavesAndAnnouncesTheColour()
        {
            var panels = StartWithToolbar();
            var events = EventContainer.EventInstance.EventAggregator;
            var previous = CommonSettings.Instance.GetSelectedBackgroundColor();
            // XOR with 0xFF always changes the red channel: a previous red of 0x10 gives 0xEF, so
            // the new colour never equals the saved one.
            var colour = new SolidColorBrush(Color.FromRgb((byte)(previous.Color.R ^ 0xFF), 0x20, 0x30));
            SolidColorBrush announced = null;
            var token = events.GetEvent<BackgroundColorChangedEvent>().Subscribe(c => announced = c);
            try
            {
                panels.ChangeBackground.Execute(colour);

                // Assert.Same shows the very brush instance is stored and published.
                Assert.Same(colour, CommonSettings.Instance.GetSelectedBackgroundColor());
                Assert.Same(colour, announced);
                // A fresh LoaderSettings reads the stored settings back. The saved hex equals
                // WPF's Color.ToString, "#AARRGGBB", for example "#FFEF2030".
                var saved = new LoaderSettings();
                Assert.True(saved.Load());
                Assert.Equal(colour.Color.ToString(), saved.BackgroundColorHEX);
            }
            finally
            {
                events.GetEvent<BackgroundColorChangedEvent>().Unsubscribe(token);
                // Running the command again with the previous brush restores both the setting and
                // its stored copy.
                panels.ChangeBackground.Execute(previous);
            }
        }

        [Fact]
        public void PanelCommandsFlipTheirPanelAndAnnounceTheNewState()
        {
            var panels = StartWithToolbar();
            var events = EventContainer.EventInstance.EventAggregator;
            var visibility = CommonSettings.Instance.VisibilitySettings;
            // The starting states are kept to predict each flip and to restore them in finally.
            bool presetsShown = visibility.PresetsPanelVisibility, rightShown = visibility.RightPanelVisibility;
            bool? presets = null, right = null, all = null;
            var presetsToken = events.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(v => presets = v);
            var rightToken = events.GetEvent<RightPanelVisibilityChanged>().Subscribe(v => right = v);
            var allToken = events.GetEvent<PanelsVisibilityChanged>().Subscribe(v => all = v);
            try
            {
                panels.PresetsPanelVisibilityChange.Execute();
                Assert.Equal(!presetsShown, presets);
                Assert.Equal(!presetsShown, visibility.PresetsPanelVisibility);
                // The presets command announces only its own panel; the right panel's event has
                // not fired.
                Assert.Null(right);

                panels.RightPanelVisibilityChange.Execute();
                Assert.Equal(!rightShown, right);
                Assert.Equal(!rightShown, visibility.RightPanelVisibility);

                // "All toolbars" flips both back and tells whether any panel is shown.
                panels.PanelsVisibilityChange.Execute();
                Assert.Equal(presetsShown, presets);
                Assert.Equal(rightShown, right);
                Assert.Equal(presetsShown || rightShown, all);
            }
            finally
            {
                events.GetEvent<PresetsPanelVisibilityChanged>().Unsubscribe(presetsToken);
                events.GetEvent<RightPanelVisibilityChanged>().Unsubscribe(rightToken);
                events.GetEvent<PanelsVisibilityChanged>().Unsubscribe(allToken);
                // Visibility is restored by setting the properties directly, so no further events
                // are published.
                visibility.PresetsPanelVisibility = presetsShown;
                visibility.RightPanelVisibility = rightShown;
            }
        }
    }
}
