/*
 * Feeds JSON strings to the Loupedeck receiver as if a connected console had sent them. Each
 * string is pushed into the private MessageReceived delegate of the receiver's device, then a WPF
 * dispatcher runs what the receiver queued. In the messages the tests send, Type 1 carries a dial
 * name and a DeltaValue, and Type 0 carries only a button name. Adjustment tests open a real image
 * and read effect values back. Command tests swap the ActionExecute of chosen command mediators
 * for recorders and put the originals back afterwards. The "Program" collection keeps these tests
 * from running in parallel with other classes that share the same singletons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Threading;
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Crop.ViewModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;
using Common.Loupedeck.Managers;
using CyraTo;
using Prism.Events;
using Xunit;

namespace Tests.Batch
{
    /// <summary>
    /// Messages of the Loupedeck console as it sends them (JSON), taken in by LoupedeckReceiver
    /// and handed on the UI thread to the adjustment and command handlers.
    /// </summary>
    [Collection("Program")]
    public class LoupedeckTests
    {
        public LoupedeckTests()
        {
            // xUnit builds a new instance of the class for each test, so the holders are ensured
            // and the receiver started before every test.
            ProgramHolders.Ensure();
            // No console is attached, so Start reports none; the receiver still listens.
            Assert.False(LoupedeckReceiver.Instance.Start());
        }

        /// <summary>
        /// The command managers are looked up from the mediator container on each access rather
        /// than cached in the test.
        /// </summary>
        private static ModesCommandManager Modes =>
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands;

        private static PanelsVisibiltyCommandManager Panels =>
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PanelsVisibilityCommands;

        /// <summary>
        /// The console's connection raises the message; the UI thread's dispatcher then runs what
        /// the receiver queued on it.
        /// </summary>
        private static void Send(string json)
        {
            // Constructing the Application makes it the current one for the receiver's dispatch.
            // Clearing it in the finally lets the next Send construct another.
            var app = new System.Windows.Application();
            try
            {
                // Reflection reads the receiver's private _device field and then that object's
                // private MessageReceived field, so the JSON enters where a console's message
                // would. If either field is renamed, GetField returns null and this line throws.
                object device = typeof(LoupedeckReceiver).GetField("_device", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LoupedeckReceiver.Instance);
                var messageReceived = (Action<string>)device.GetType().GetField("MessageReceived", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(device);
                messageReceived(json);

                // The item that ends the frame is queued at Background priority. PushFrame
                // therefore returns only after the dispatcher has handled the work queued ahead of
                // it at that priority or higher.
                var frame = new DispatcherFrame();
                app.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            }
            finally
            {
                // WPF never drops its application; here later tests must not find one.
                typeof(System.Windows.Application).GetProperty("Current").SetValue(null, null);
            }
        }

        /// <summary>
        /// Runs the message with the named commands recording that they ran, then puts their
        /// actions back.
        /// </summary>
        private static List<string> SendRecording(string json, params (string Name, CommandMediator Command)[] commands)
        {
            // The names are kept in firing order and compared as a whole list, so any extra,
            // missing or repeated call fails the test.
            var ran = new List<string>();
            var actions = new Action[commands.Length];
            for (int i = 0; i < commands.Length; i++)
            {
                // The name is copied into a local so each recorder captures its own name, not the
                // loop index that every lambda would share.
                string name = commands[i].Name;
                // Each original action is saved before the recorder replaces it. The finally puts
                // every one back even if Send throws, so later tests reach the real commands.
                actions[i] = commands[i].Command.ActionExecute;
                commands[i].Command.ActionExecute = () => ran.Add(name);
            }
            try
            {
                Send(json);
            }
            finally
            {
                for (int i = 0; i < commands.Length; i++)
                {
                    commands[i].Command.ActionExecute = actions[i];
                }
            }
            return ran;
        }

        /// <summary>
        /// Opens an image as File > Open does and waits for the new document to be announced.
        /// </summary>
        private static async Task<IImageDocument> OpenImage(string folder)
        {
            // A blank 80 by 60 PNG is written into the test's folder as the image to open.
            string image = Path.Combine(folder, "IMG_01.png");
            using (var bitmap = new Bitmap(80, 60))
            {
                bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Png);
            }
            var created = new TaskCompletionSource<IImageDocument>();
            var newDocument = EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>();
            // The subscription is made before CreateImage, so an announcement raised during the
            // call is still caught. PublisherThread runs the handler on the raising thread, and
            // keepSubscriberReferenceAlive keeps the lambda from being collected. TrySetResult
            // ignores any later announcement.
            SubscriptionToken token = newDocument.Subscribe(d => created.TrySetResult(d), ThreadOption.PublisherThread, true);
            try
            {
                AuroraImageDocumentContainer.Instance.CreateImage(new List<KeyValuePair<string, float>> { new KeyValuePair<string, float>(image, 0f) }, new HDRSettingWrapper());
                // WhenAny completes with whichever task finishes first. If no document is
                // announced within 30 seconds, the Same check fails instead of leaving the test
                // hanging.
                Assert.Same(created.Task, await Task.WhenAny(created.Task, Task.Delay(30000)));
            }
            finally
            {
                newDocument.Unsubscribe(token);
            }
            // The assertion above proved the task completed, so reading Result here does not
            // block.
            return created.Task.Result;
        }

        [Fact]
        public async Task ExposureDialMovesTheExposureOfTheCurrentLayerAndResetPutsItBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), "t-batch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                IImageDocument document = await OpenImage(folder);
                // The first filter of the current layer that has the parameter takes the turn.
                IEffectDTO exposure = document.LayersManager.CurrentLayer.FiltersGroup.Filters
                    .First(f => f.Effects.Any(e => e.ParamName == "Exposure")).Effects.First(e => e.ParamName == "Exposure");
                double start = exposure.Value;
                // A dial step is a hundredth of the parameter's range.
                double step = (exposure.MaxValue - exposure.MinValue) / 100.0;

                Send("{\"Type\":1,\"Name\":\"Exposure\",\"DeltaValue\":5}");
                // Five steps move the value by five hundredths of the range. For a range of -5 to
                // 5 a step is 0.1, so the value rises by 0.5.
                Assert.Equal(start + 5 * step, exposure.Value, 6);

                // A turn of 1000 steps is ten whole ranges, far past the limit, so the value must
                // stop at MaxValue instead of passing it.
                Send("{\"Type\":1,\"Name\":\"Exposure\",\"DeltaValue\":1000}");
                Assert.Equal(exposure.MaxValue, exposure.Value, 6);

                // The reset button is expected to return the value to the parameter's Default, not
                // to the start value read before the turns.
                Send("{\"Type\":0,\"Name\":\"ResetExposure\"}");
                Assert.Equal(exposure.Default, exposure.Value, 6);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task ColorDialTurnsItsHslChannelAndShowsItInThePanel()
        {
            string folder = Path.Combine(Path.GetTempPath(), "t-batch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                IImageDocument document = await OpenImage(folder);
                // As the filters panel adds the HSL filter to the current layer.
                document.FiltersService.AddFilter("ColorAdjustmentLayer", "HSL");
                IEffectDTO red = document.LayersManager.CurrentLayer.FiltersGroup.Filters
                    .Single(f => f.Effects.Any(e => e.ParamName == "hRed")).Effects.Single(e => e.ParamName == "hRed");
                // The expected value is taken before the send: two steps down, each a hundredth of
                // the range. For a range of -100 to 100 that lowers the value by 4.
                double expected = red.Value - 2 * (red.MaxValue - red.MinValue) / 100.0;

                // The console's first hue dial is the red channel.
                var ran = SendRecording("{\"Type\":1,\"Name\":\"ColorHue1\",\"DeltaValue\":-2}",
                    ("Hue", Panels.HSLSetHueVisible), ("Saturation", Panels.HSLSetSaturationVisible), ("Luminance", Panels.HSLSetLuminanceVisible));

                // The recorders stand on all three panel commands, so the dial must both move the
                // red channel and make only the Hue panel visible.
                Assert.Equal(expected, red.Value, 6);
                Assert.Equal(new[] { "Hue" }, ran);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The expected angles imply 0.8 degrees per coarse step (5 steps give 4.0) and 0.02
        /// degrees per fine step (-5 steps give -0.1).
        /// </summary>
        [Theory]
        [InlineData("CropRotation", 5, 4.0)]
        [InlineData("CropRotationFine", -5, -0.1)]
        public void CropDialTurnsTheCropAngle(string dial, int delta, double expectedAngle)
        {
            // The toolbar view model is built before the message is sent, and its Angle is read
            // after the dispatcher has run.
            var cropToolbar = new CropToolbarViewModel();

            Send("{\"Type\":1,\"Name\":\"" + dial + "\",\"DeltaValue\":" + delta + "}");

            Assert.Equal(expectedAngle, cropToolbar.Angle, 6);
        }

        /// <summary>
        /// A turn of -3 still expects a single call, so each message steps once however far the
        /// dial moved. A delta of 0 is taken as the increasing direction.
        /// </summary>
        [Theory]
        [InlineData("BrushSize", -3, "DescreaseBrushSize")]
        [InlineData("BrushSize", 0, "IncreaseBrushSize")]
        [InlineData("BrushOpacity", 2, "IncreaseBrushOpacity")]
        [InlineData("BrushOpacity", -1, "DescreaseBrushOpacity")]
        public void BrushDialsStepOnceInTheDirectionOfTheTurn(string dial, int delta, string expected)
        {
            var ran = SendRecording("{\"Type\":1,\"Name\":\"" + dial + "\",\"DeltaValue\":" + delta + "}",
                ("DescreaseBrushSize", Modes.DescreaseBrushSize), ("IncreaseBrushSize", Modes.IncreaseBrushSize),
                ("DescreaseBrushOpacity", Modes.DescreaseBrushOpacity), ("IncreaseBrushOpacity", Modes.IncreaseBrushOpacity));

            Assert.Equal(new[] { expected }, ran);
        }

        [Theory]
        [InlineData("ModeHue", "Hue")]
        [InlineData("ModeSaturation", "Saturation")]
        [InlineData("ModeLuminance", "Luminance")]
        public void ModeButtonsShowTheHslChannel(string button, string expected)
        {
            // A Type 0 message carries only the button name; the recorders check that exactly the
            // matching panel command runs.
            var ran = SendRecording("{\"Type\":0,\"Name\":\"" + button + "\"}",
                ("Hue", Panels.HSLSetHueVisible), ("Saturation", Panels.HSLSetSaturationVisible), ("Luminance", Panels.HSLSetLuminanceVisible));

            Assert.Equal(new[] { expected }, ran);
        }

        /// <summary>
        /// The first message is not JSON at all; the second is valid JSON without a Name. Neither
        /// may reach the crop toolbar.
        /// </summary>
        [Theory]
        [InlineData("CropRotation 5")]
        [InlineData("{\"Type\":1,\"DeltaValue\":5}")]
        public void MessagesThatAreNotJsonOrHaveNoNameAreDropped(string message)
        {
            var cropToolbar = new CropToolbarViewModel();

            Send(message);

            // The angle is compared exactly, without a precision, because nothing may have changed
            // it.
            Assert.Equal(0.0, cropToolbar.Angle);
        }
    }
}
