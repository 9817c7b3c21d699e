using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Aurora.Core.Documents;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Hand.ViewModels;
using Common.ImageView.Models;
using Common.ImageView.ViewModels;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Settings;
using Tests.Core;
using Tests.Filters;
using Xunit;

namespace Tests.Render
{
    /// <summary>
    /// The main window's image view (Common.ImageView) below its XAML: its zoom view model loaded with the
    /// window's control settings and the opened document, and sized as the view's grid sizes it.
    /// </summary>
    [Collection("Program")]
    public class ImageViewTests : CoreProgram
    {
        internal static ZoomImageViewModel LoadView(IImageDocument document, double width, double height)
        {
            if (MonitorInfo.PrimaryDpi == 0)
            {
                // As the start sets it from the monitor: 100 % scaling.
                MonitorInfo.PrimaryDpi = MonitorInfo.DefaultDpi;
            }
            var view = new ZoomImageViewModel { AvailableWidth = width, AvailableHeight = height };
            view.LoadControlSettings(new ControlSettings { ControlType = NavigationToViewEnum.ImageView }, document);
            return view;
        }

        /// <summary>
        /// The 80x60 image fits a 60x125 view (a 40 px margin above and below) at 0.75, a
        /// 120x170 one at 1.5 and a 120x30 one at 0.
        /// </summary>
        [Fact]
        public async Task ZoomInOutAndFitOnASizedViewGiveTheScalesOfTheViewsSize()
        {
            AuroraImageDocument document = await OpenImage();
            IImageState state = document.ImageStorage.ImageState;
            ZoomImageViewModel view = LoadView(document, 60, 125);
            Assert.Equal(0.75, state.ImageStateInfo.Scale, 6);
            // The full-screen preview (HandWindow) on the same document.
            var preview = new HandViewModel();
            preview.OnFullScreenNavigateTo(document);

            view.AvailableWidth = 120;
            view.AvailableHeight = 170;
            view.ParentGridSizeChangedCommand.Execute();
            Assert.Equal(1.5, state.GetFitToScreenScale(), 6);
            Assert.Equal(1.5, state.ImageStateInfo.Scale, 6);

            // As the toolbar's zoom in, zoom out and fit to screen do.
            state.ZoomScaleStepChange(true);
            Assert.Equal(2, state.ImageStateInfo.Scale, 6);
            Assert.Equal(new Rectangle(10, 0, 60, 60), state.GetVisibleImageRect());
            // The zoomed view shows the part once its original comes (PartImageModel).
            ProgramSetup.WaitFor(() => document.ImageStorage.ImageOriginalZoom?.ProcessedRect == state.GetVisibleImageRect(), "the zoom render of the visible part");
            ProgramSetup.WaitFor(() => preview.Image == document.ImageStorage.ImageCurrentZoom.Image, "the full-screen preview shows the zoom render");
            foreach (ImageVary zoom in new[] { document.ImageStorage.ImageCurrentZoom, document.ImageStorage.ImageOriginalZoom })
            {
                BitmapSource part = zoom.MiplImage.GetImage(zoom.ResultSize);
                Assert.Equal(new Size(60, 60), new Size(part.PixelWidth, part.PixelHeight));
            }
            state.ZoomScaleStepChange(false);
            Assert.Equal(1.5, state.ImageStateInfo.Scale, 6);
            state.ZoomScaleChange(1);
            state.ZoomModeChange(ZoomModeEnum.Fit);
            Assert.Equal(1.5, state.ImageStateInfo.Scale, 6);

            // A view made lower than its two 40 px margins, as while the window is made small.
            view.AvailableHeight = 30;
            view.ParentGridSizeChangedCommand.Execute();
            Assert.Equal(0, state.GetFitToScreenScale());
        }

        [Fact]
        public async Task ViewShowsTheStoredBackgroundAndThenTheAnnouncedOne()
        {
            ZoomImageViewModel view = LoadView(await OpenImage(), 60, 125);
            Assert.Same(CommonSettings.Instance.GetSelectedBackgroundColor(), view.BackgroundColor);

            var chosen = new SolidColorBrush(System.Windows.Media.Color.FromRgb(10, 20, 30));
            EventContainer.EventInstance.EventAggregator.GetEvent<BackgroundColorChangedEvent>().Publish(chosen);

            ProgramSetup.WaitFor(() => view.BackgroundColor == chosen, "the view takes the announced background");
        }
    }
}
