using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Aurora.Core.Documents;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Export;
using Common.Crop.Models;
using Common.Crop.ViewModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Mediators;
using Tests.Core;
using Tests.Filters;
using Xunit;

namespace Tests.Render
{
    /// <summary>
    /// What the editing screen shows after File > Open: the document's image storage filled by the
    /// fit-to-screen render. Its images are read from the engine's pixels (MiplImage), which the
    /// view's bitmap (ImageVary.Image) turns by the document's orientation.
    /// </summary>
    [Collection("Program")]
    public class RenderTests : CoreProgram
    {
        private static ImageVary NextRender(IImageStorage storage, ImageVary previous, Action change)
        {
            change();
            ProgramSetup.WaitFor(() => storage.ImageCurrent != previous, "a new render reaches the storage");
            return storage.ImageCurrent;
        }

        /// <summary>
        /// Image > Rotate right (FlipRotateImageService.RotateCW) but for the turn of the layers'
        /// previews and masks, which needs WPF's transforms.
        /// </summary>
        private static void RotateClockwise(IImageDocument document)
        {
            var turns = document.FlipRotateImageManager;
            turns.RotateCW();
            document.LayersManager.SetImageOrientation(turns.FlipRotateInfo, false);
            document.SetImageOrientation(turns.FlipRotateInfo);
            turns.UpdateImageSize();
        }

        private static Size SizeOf(ImageVary image)
        {
            BitmapSource bitmap = image.MiplImage.GetImage(image.ResultSize);
            return new Size(bitmap.PixelWidth, bitmap.PixelHeight);
        }

        [Fact]
        public async Task OpenedImageReachesTheStorageWithItsOriginalAndHistogramAndRendersAgainOnEachEdit()
        {
            AuroraImageDocument document = await OpenImage();
            IImageStorage storage = document.ImageStorage;
            ProgramSetup.WaitFor(() => storage.ImageCurrent != null && storage.ImageOriginal != null && storage.HistogramImages != null, "the first render");

            ImageVary current = storage.ImageCurrent;
            Assert.Equal(new Size(80, 60), SizeOf(current));
            var pixels = current.MiplImage.GetPixels(new Rectangle(2, 3, 2, 1)).Select(p => p.Color()).ToList();
            Assert.Equal(new[] { System.Windows.Media.Color.FromRgb(0, 0, 0), System.Windows.Media.Color.FromRgb(255, 165, 0) }, pixels);
            Assert.Equal(new Size(80, 60), SizeOf(storage.ImageOriginal));
            // All but one of the 4800 pixels have red 0: the red histogram's column 0 is full,
            // a middle level is empty.
            BitmapSource red = storage.HistogramImages.HistogramRed;
            int stride = red.PixelWidth * 3;
            byte[] histogram = new byte[stride * red.PixelHeight];
            red.CopyPixels(histogram, stride, 0);
            Func<int, int> redRows = x => Enumerable.Range(0, red.PixelHeight).Count(y => histogram[y * stride + x * 3] == 255 && histogram[y * stride + x * 3 + 1] == 0);
            Assert.Equal(red.PixelHeight, redRows(0));
            Assert.Equal(0, redRows(128));

            current = NextRender(storage, current, () => document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), 1.5));
            current = NextRender(storage, current, () => document.History.Undo());
            current = NextRender(storage, current, () => document.CropService.CropImage(new CropAdjustment
            {
                CropSize = new Size(40, 30), CropLocation = new Point(10, 10), CropCenter = new Point(30, 25)
            }));
            Assert.Equal(new Size(40, 30), SizeOf(current));
            // The crop view shows the whole image again, rendered without the crop.
            Task<ImageVary> withoutCrop = document.CropService.GetFitToScreenWithoutCropAsync();
            Assert.Same(withoutCrop, await Task.WhenAny(withoutCrop, Task.Delay(20000)));
            Assert.Equal(new Size(80, 60), SizeOf(withoutCrop.Result));
        }
        /// <summary>
        /// Tools > Crop to the area round the orange pixel (3, 3), Done (CropImageModel with the
        /// panel's crop), Image > Rotate Clockwise but for the layers' previews, then File > Export:
        /// the file is that area turned, the orange pixel at (6, 3) of 10x20.
        /// </summary>
        [Fact]
        public async Task CropThenRotateExportsTheChosenAreaTurned()
        {
            AuroraImageDocument document = await OpenImage();
            IImageStorage storage = document.ImageStorage;
            ProgramSetup.WaitFor(() => storage.ImageCurrent != null, "the first render");
            var toolbar = new CropToolbarViewModel();
            var crop = new CropImageModel { GetActualCropAdjustment = () => new CropAdjustment { CropSize = new Size(20, 10), CropCenter = new Point(10, 5), CropLocation = Point.Empty } };
            crop.NavigateTo(document);
            NextRender(storage, storage.ImageCurrent, CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands.CropDone.Execute);
            GC.KeepAlive(toolbar);
            GC.KeepAlive(crop);

            RotateClockwise(document);
            string file = Path.Combine(Folder, "export.tif");
            var parameters = new ExportParameters { FileFormat = FileFormats.Tif, Width = 10, Height = 20, ExportFilePath = file, FilePathOriginalMiddle = document.ImagePath };
            await new ImageExporter().Export(parameters, CancellationToken.None, document);

            using (var written = new Bitmap(file))
            {
                Assert.Equal(new Size(10, 20), written.Size);
                Assert.Equal(Color.Orange.ToArgb(), written.GetPixel(6, 3).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), written.GetPixel(3, 3).ToArgb());
            }
        }

        /// <summary>
        /// A lens-correction value clears the engine's cached results (Processing.ClearCache); the
        /// layers stay, so later changes still render the image.
        /// </summary>
        [Fact]
        public async Task LensCorrectionValueKeepsTheLayersThatLaterChangesRender()
        {
            AuroraImageDocument document = await OpenImage();
            IImageStorage storage = document.ImageStorage;
            ProgramSetup.WaitFor(() => storage.ImageCurrent != null, "the first render");

            ImageVary current = NextRender(storage, storage.ImageCurrent, () => document.FiltersService.AddFilter("LensCorrectionAdjustmentLayer", "Lens Correction"));
            current = NextRender(storage, current, () => document.FiltersService.UpdateEffect("Lens Correction", Effect(document, "Lens Correction", "Vertical"), 0.25));
            current = NextRender(storage, current, () => document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), 1.5));

            Assert.Equal(new Size(80, 60), SizeOf(current));
            Assert.Equal(System.Windows.Media.Color.FromRgb(255, 165, 0), current.MiplImage.GetPixels(new Rectangle(3, 3, 1, 1)).Single().Color());
        }
        /// <summary>
        /// Image > Rotate right (FlipRotateImageService.RotateCW) but for the turn of the layers'
        /// previews and masks, which needs WPF's transforms: the next render is the upright image,
        /// for the view to turn by the document's orientation, as it turns the renders before.
        /// </summary>
        [Fact]
        public async Task RenderAfterARotationIsTheUprightImageThatTheViewTurns()
        {
            AuroraImageDocument document = await OpenImage();
            IImageStorage storage = document.ImageStorage;
            ProgramSetup.WaitFor(() => storage.ImageCurrent != null, "the first render");

            RotateClockwise(document);
            ImageVary current = NextRender(storage, storage.ImageCurrent, () => document.FiltersService.UpdateEffect("Exposure", Effect(document, "Exposure", "Exposure"), 1.5));

            Assert.Equal(new Size(60, 80), document.ImageStorage.ImageState.GetImageSize());
            Assert.Equal(new Size(80, 60), SizeOf(current));
            Assert.Equal(System.Windows.Media.Color.FromRgb(255, 165, 0), current.MiplImage.GetPixels(new Rectangle(3, 3, 1, 1)).Single().Color());
            Assert.Equal(Common.Infrastructure.Enums.FlipRotate.RotationAngle.Degrees90, current.GetRotationAngle());
        }
    }
}
