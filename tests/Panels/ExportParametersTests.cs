/*
 * Checks how the export dialog's parameter view model turns the user's format, size, colour depth,
 * compression, sharpening, resolution and file-name choices into export parameters, and those into
 * the engine's parameters. All three tests start from OpenDialog, which sets the document size
 * first and then the original file name and target folder. The theories trace how the resize type
 * and a typed width or height give the exported size. They also check which size fields are shown.
 */
using System.IO;
using Common.ExportDialog.ViewModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Xunit;

namespace Tests.Panels
{
    /// <summary>
    /// The export dialog's choices (Common.ExportDialog) turned into export parameters. ExportDialogViewModel holds
    /// a Window-typed command and reads the user's settings file, so its Init steps are taken here
    /// on the ParametersViewModel it builds: the document's size, then its file name and folder.
    /// </summary>
    [Collection("Program")]
    public class ExportParametersTests
    {
        /// <summary>
        /// Paths under this folder are only compared as strings here; nothing in these tests
        /// creates it.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "exports");

        /// <summary>
        /// Follows the dialog's Init order: size through the constructor, then the original file
        /// name, then the folder. IMG_01.jpg in Folder becomes the default export path.
        /// </summary>
        private static ParametersViewModel OpenDialog(int width, int height)
        {
            var parameters = new ParametersViewModel(width, height);
            var path = Path.Combine(Folder, "IMG_01.jpg");
            parameters.SetOriginalFileName(path);
            parameters.FileLocationPath = Path.GetDirectoryName(path);
            return parameters;
        }

        [Fact]
        public void ChosenFormatSizeAndOptionsBecomeTheExportParameters()
        {
            var dialog = OpenDialog(3000, 2000);

            // With no choice made, the export keeps the document's full 3000x2000 size, JPEG at
            // quality 100, and the original name in the chosen folder.
            var defaults = dialog.AsExportParameters();
            Assert.Equal(FileFormats.JPEG, defaults.FileFormat);
            Assert.Equal(3000, defaults.Width);
            Assert.Equal(2000, defaults.Height);
            Assert.Equal(100, defaults.Quality);
            Assert.Equal(Path.Combine(Folder, "IMG_01.jpg"), defaults.ExportFilePath);

            // Width 1500 on a 3000x2000 image gives height 1500*2000/3000 = 1000. The chosen
            // format's extension replaces the typed name's, so Sunset becomes Sunset.tif in both
            // ExportFilePath and FilePath.
            dialog.SelectedFormat = FileFormats.TIFF;
            dialog.SelectedResizeType = ResizeTypes.Dimensions;
            dialog.ResizeParameters.Width = 1500;
            dialog.SelectedColorDepth = ColorDepths.Bpp16;
            dialog.SelectedCompressionType = CompressionTypes.LZW;
            dialog.SelectedSharpenType = SharpenTypes.Medium;
            dialog.SelectedResolutionUnit = ResolutionUnits.PixelsPerCentimetre;
            dialog.Resolution = 72;
            dialog.FileName = "Sunset";

            var chosen = dialog.AsExportParameters();
            Assert.Equal(FileFormats.TIFF, chosen.FileFormat);
            Assert.Equal(1500, chosen.Width);
            Assert.Equal(1000, chosen.Height);
            Assert.Equal(ColorDepths.Bpp16, chosen.ColorDepth);
            Assert.Equal(CompressionTypes.LZW, chosen.CompressionType);
            Assert.Equal(SharpenTypes.Medium, chosen.SharpenType);
            Assert.Equal(ResolutionUnits.PixelsPerCentimetre, chosen.ResolutionUnit);
            Assert.Equal(72, chosen.Resolution);
            Assert.Equal(Path.Combine(Folder, "Sunset.tif"), chosen.ExportFilePath);
            Assert.Equal(Path.Combine(Folder, "Sunset.tif"), dialog.FilePath);
            // TIFF shows its own settings panel and hides the quality field.
            Assert.True(dialog.ParametersVisibility.IsPropertiesForTiffFormatVisible);
            Assert.False(dialog.ParametersVisibility.IsQualityVisible);

            // What the exporter hands the engine.
            var engine = chosen.CreateMiplExportParameters(null);
            // The engine gets the Bpp16 depth as the number 16 and the resolution 72 as a float.
            Assert.Equal(chosen.ExportFilePath, engine.FileName);
            Assert.Equal(16, engine.ColorDepth);
            Assert.Equal(72f, engine.Resolution);
        }

        /// <summary>
        /// The size fields keep the image's 3:2 shape; the dependent side is capped at 15000 and a
        /// value that is not positive is ignored.
        /// </summary>
        [Theory]
        [InlineData(ResizeTypes.Dimensions, 1500, 0, 1500, 1000)]
        [InlineData(ResizeTypes.Dimensions, 0, 500, 750, 500)]
        [InlineData(ResizeTypes.Dimensions, 30000, 0, 22500, 15000)]
        [InlineData(ResizeTypes.Dimensions, 0, 20000, 15000, 10000)]
        [InlineData(ResizeTypes.Dimensions, -5, 0, 3000, 2000)]
        [InlineData(ResizeTypes.LongEdge, 1200, 0, 1200, 800)]
        [InlineData(ResizeTypes.Original, 0, 0, 3000, 2000)]
        public void SizeFieldsKeepTheImageShape(ResizeTypes resize, int width, int height, int expectedWidth, int expectedHeight)
        {
            // Width 30000 gives height 20000, over the 15000 cap, so height becomes 15000 and
            // width is scaled back to 15000*1.5 = 22500. Height 20000 likewise ends at
            // 15000x10000.
            var dialog = OpenDialog(3000, 2000);
            dialog.SelectedResizeType = resize;
            // A zero in the data means the field is not typed, so it keeps what the resize type
            // and image give. A typed -5 is ignored, leaving 3000x2000.
            if (width != 0) dialog.ResizeParameters.Width = width;
            if (height != 0) dialog.ResizeParameters.Height = height;

            var parameters = dialog.AsExportParameters();
            Assert.Equal(expectedWidth, parameters.Width);
            Assert.Equal(expectedHeight, parameters.Height);
        }

        /// <summary>
        /// Long and short edge show the one field that edge is on; a square counts as portrait.
        /// </summary>
        [Theory]
        [InlineData(3000, 2000, ResizeTypes.LongEdge, true, false)]
        [InlineData(2000, 3000, ResizeTypes.LongEdge, false, true)]
        [InlineData(3000, 2000, ResizeTypes.ShortEdge, false, true)]
        [InlineData(2000, 3000, ResizeTypes.ShortEdge, true, false)]
        [InlineData(2000, 2000, ResizeTypes.LongEdge, false, true)]
        [InlineData(3000, 2000, ResizeTypes.Dimensions, true, true)]
        public void ResizeTypeShowsTheFieldsItUses(int width, int height, ResizeTypes resize, bool widthShown, bool heightShown)
        {
            // For LongEdge, a 3000x2000 image shows only width and a 2000x3000 one only height.
            // ShortEdge swaps them, and Dimensions shows both.
            var dialog = OpenDialog(width, height);
            dialog.SelectedResizeType = resize;

            Assert.Equal(widthShown, dialog.ResizeParameters.IsWidthVisible);
            Assert.Equal(heightShown, dialog.ResizeParameters.IsHeightVisible);
        }
    }
}
