/*
 * These tests drive the image engine directly through CommonWrapper, ProcessorWrapper, HdrWrapper
 * and HistogramWrapper. The inputs are small images written into a temporary folder that is unique
 * to each test instance, and Dispose deletes that folder recursively. WriteImage creates inputs of
 * known size and colour, and Open decodes them into MiplImage objects. ExportAndRead writes a
 * processed image back out as PNG through the engine and loads it as a Bitmap, so pixel colours
 * can be compared exactly. The tests cover reading sizes, setting and resetting effect parameters,
 * export and refused formats, reader errors, HDR merging and bracket checks, histograms, layer
 * blending and crop on export.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.MiplModels;
using Common.Infrastructure.Enums;
using CyraTo;
using Xunit;

namespace Tests.Engine
{
    /// <summary>
    /// The image engine through the program's wrappers (CommonWrapper, ProcessorWrapper,
    /// HdrWrapper): reading, effect parameters, export and HDR merging of files the tests write.
    /// </summary>
    [Collection("Program")]
    public class EngineWrapperTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own GUID-named folder
        /// and no two tests share files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "EngineTests_" + Guid.NewGuid().ToString("N"));

        private readonly CommonWrapper _common = new CommonWrapper();

        public EngineWrapperTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Writes a one-coloured image (its left quarter in another colour when one is given) in
        /// the format its extension names.
        /// </summary>
        private string WriteImage(string name, int width, int height, Color color, Color? leftQuarter = null)
        {
            string path = Path.Combine(_folder, name);
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(color);
                    if (leftQuarter.HasValue)
                    {
                        using (SolidBrush brush = new SolidBrush(leftQuarter.Value))
                        {
                            // The left quarter is width / 4 columns under integer division. At 64
                            // pixels wide that is 16 columns; at 80 it is 20, the width the crop
                            // test cuts to.
                            graphics.FillRectangle(brush, 0, 0, width / 4, height);
                        }
                    }
                }
                // Only a ".jpg" suffix selects JPEG; every other name is saved as PNG. PNG keeps
                // the solid colours exact for the pixel checks.
                bitmap.Save(path, name.EndsWith(".jpg") ? ImageFormat.Jpeg : ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Exports the image to a PNG file through the program's writer and reads it back.
        /// </summary>
        private Bitmap ExportAndRead(MiplImage image)
        {
            // A GUID file name lets one test export several times without the files colliding.
            string target = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".png");
            Assert.True(_common.WriteImageToFile(image, new MiplExportParameters { FileName = target, FileType = ExportFileTypeEnum.PNG }));
            using (FileStream stream = File.OpenRead(target))
            {
                return new Bitmap(stream);
            }
        }

        private MiplImage Open(string path)
        {
            return _common.OpenImage(path, ImageOpenFlagWrapper.Decode);
        }

        [Fact]
        public void OpensTwoWrittenFilesWithTheirSizes()
        {
            string png = WriteImage("a.png", 64, 52, Color.Red);
            string jpg = WriteImage("b.jpg", 90, 70, Color.Blue);

            using (MiplImage first = Open(png))
            using (MiplImage second = Open(jpg))
            {
                Assert.Equal(new Size(64, 52), first.GetSize());
                Assert.Equal(new Size(90, 70), second.GetSize());
            }
            // GetImageSize reads the size from the path alone and must agree with the decoded
            // image.
            Assert.Equal(new Size(90, 70), _common.GetImageSize(jpg));
        }

        [Fact]
        public void EffectParameterSetOnAFilterIsReadBack()
        {
            using (MiplImage image = Open(WriteImage("a.png", 60, 60, Color.Gray)))
            using (ProcessorWrapper processor = new ProcessorWrapper())
            {
                // The numbers are the ids the processor is given: image layer 1, adjustment layer
                // 2, filter layer 3 added with 2, and effect 4 in filter 3. Later calls address
                // the parameter by the pair (3, 4).
                processor.AddImageLayer(image, 1);
                processor.AddAdjustmentLayer(2);
                processor.AddFilterLayer(2, 3);
                processor.AddEffect(image, 3, 4, "MIPLAdvancedContrastEffect");

                processor.SetParameterValue(3, 4, "Highlights", 0.25f);

                MiplParameter highlights = processor.GetEffectParameters(3, 4).Single(p => p.GetName() == "Highlights");
                Assert.Equal(0.25f, highlights.GetValue());
                Assert.True(highlights.IsNonDefault());

                // The reset is made by filter id 3 alone. Afterwards Highlights must equal its
                // default and no longer report a non-default value.
                processor.ResetParametersValues(3);
                highlights = processor.GetEffectParameters(3, 4).Single(p => p.GetName() == "Highlights");
                Assert.Equal(highlights.GetDefaultValue(), highlights.GetValue());
                Assert.False(highlights.IsNonDefault());
            }
        }

        [Fact]
        public void ProcessedImageIsExportedToAPngFileThatReadsBack()
        {
            string target = Path.Combine(_folder, "out.png");
            using (MiplImage image = Open(WriteImage("a.png", 60, 55, Color.FromArgb(200, 100, 40))))
            using (ProcessorWrapper processor = new ProcessorWrapper())
            {
                processor.AddImageLayer(image, 1);
                using (MiplImage result = processor.GetExportImage(new ImageProcessorSettingsWrapper()))
                {
                    MiplExportParameters parameters = new MiplExportParameters { FileName = target, FileType = ExportFileTypeEnum.PNG };

                    Assert.True(_common.WriteImageToFile(result, parameters));
                    // After a successful write, the parameters object also carries the target path
                    // as OriginalFileName.
                    Assert.Equal(target, parameters.OriginalFileName);
                }
            }

            using (Bitmap written = new Bitmap(target))
            {
                Assert.Equal(new Size(60, 55), written.Size);
                // With no adjustments and default settings, the exported PNG must have the input's
                // size and the exact input colour at (30, 20).
                Assert.Equal(Color.FromArgb(200, 100, 40).ToArgb(), written.GetPixel(30, 20).ToArgb());
            }
        }

        [Theory]
        [InlineData(ExportFileTypeEnum.PSD, "out.psd")]
        [InlineData(ExportFileTypeEnum.PDF, "out.pdf")]
        [InlineData(ExportFileTypeEnum.JP2, "out.jp2")]
        public void ExportToAFormatTheEngineRefusesAnswersFalseAndWritesNothing(ExportFileTypeEnum fileType, string name)
        {
            string target = Path.Combine(_folder, name);
            using (MiplImage image = Open(WriteImage("a.png", 60, 60, Color.Gray)))
            {
                // For each of these formats the writer must return false and must not create the
                // target file.
                Assert.False(_common.WriteImageToFile(image, new MiplExportParameters { FileName = target, FileType = fileType }));
            }
            Assert.False(File.Exists(target));
        }

        [Theory]
        [InlineData("missing", "Incorrect image. File not found.")]
        [InlineData("small", "Incorrect image size.\nThe minimum image size is 50x50 pixels.")]
        [InlineData("damaged", "The file {0} could not be opened.\nIt may be damaged or use a file format that application doesn't recognize.")]
        public void OpeningAFileTheReaderRejectsThrowsItsMessage(string kind, string message)
        {
            string path = Path.Combine(_folder, kind + ".png");
            // "missing" writes nothing, so the path does not exist. "small" is 40 pixels wide,
            // under the 50-pixel minimum in the message. "damaged" is plain text in a .png file.
            if (kind == "small")
            {
                // Written as small.png, which is the same path as kind + ".png".
                WriteImage("small.png", 40, 60, Color.Gray);
            }
            else if (kind == "damaged")
            {
                File.WriteAllText(path, "not an image");
            }

            Exception error = Assert.Throws<Exception>(() => Open(path));
            // Only the damaged-file message has a {0} placeholder, and it is filled with the path.
            // string.Format leaves the other two messages unchanged.
            Assert.Equal(string.Format(message, path), error.Message);
        }

        [Fact]
        public void HdrMergeOfTwoSameSizedImagesIsTheirPerPixelMean()
        {
            string dark = WriteImage("dark.png", 60, 50, Color.FromArgb(100, 50, 20));
            string bright = WriteImage("bright.png", 60, 50, Color.FromArgb(200, 150, 40));
            HdrWrapper hdr = new HdrWrapper();
            List<int> phases = new List<int>();
            // Each status the merge reports is collected. The test only checks that at least one
            // arrives.
            hdr.MakeHDRStatus += phases.Add;

            hdr.MakeHDR(new[] { dark, bright }, new HDRSettingWrapper());

            Assert.NotEmpty(phases);
            Assert.Equal(60, hdr.MiplMiddle.GetWidth());
            using (Bitmap merged = ExportAndRead(hdr.MiplImage))
            {
                // The expected colour is the channel-wise mean of the two inputs: (100+200)/2 =
                // 150, (50+150)/2 = 100 and (20+40)/2 = 30.
                Assert.Equal(Color.FromArgb(150, 100, 30).ToArgb(), merged.GetPixel(10, 10).ToArgb());
            }
        }

        [Fact]
        public void HdrMergeOfImagesOfDifferentSizesThrowsTheReadersSizeError()
        {
            string first = WriteImage("first.png", 60, 50, Color.Gray);
            string second = WriteImage("second.png", 70, 50, Color.Gray);
            HdrWrapper hdr = new HdrWrapper();

            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => hdr.MakeHDR(new[] { first, second }, new HDRSettingWrapper()));

            // The exception message is the name of the reader's size error code, and no merged
            // image is left behind.
            Assert.Equal(MiplReaderErrorCode.ERROR_IMAGE_SIZE.ToString(), error.Message);
            Assert.Null(hdr.MiplImage);
        }

        [Fact]
        public void HistogramColumnsFollowTheCountsOfThePixelLevels()
        {
            // Red channel: a quarter of the pixels at level 0, three quarters at level 255.
            using (MiplImage image = Open(WriteImage("h.png", 64, 64, Color.Red, Color.Black)))
            {
                BitmapSource red = new HistogramWrapper(Color.White).GenerateHistograms(image).HistogramRed;

                // The test reads the histogram as 3 bytes per pixel with rows packed at width × 3,
                // so column x holds the bar for level x.
                int stride = red.PixelWidth * 3;
                byte[] pixels = new byte[stride * red.PixelHeight];
                red.CopyPixels(pixels, stride, 0);
                // A pixel counts toward the red bar when its first byte is 255 and its second is
                // 0.
                Func<int, int> redRowsInColumn = x => Enumerable.Range(0, red.PixelHeight)
                    .Count(y => pixels[y * stride + x * 3] == 255 && pixels[y * stride + x * 3 + 1] == 0);

                Assert.Equal(256, red.PixelWidth);
                // Of the 4096 pixels, 1024 (the black quarter) are at level 0 and 3072 are at 255.
                // The bars are 25 and 74 rows tall, close to that 1:3 ratio. Level 128 has no
                // pixels, so its column has no rows.
                Assert.Equal(74, redRowsInColumn(255));
                Assert.Equal(25, redRowsInColumn(0));
                Assert.Equal(0, redRowsInColumn(128));
            }
        }
    
        [Theory]
        [InlineData(true, true, 100, 0, 100)]
        [InlineData(true, false, 200, 0, 0)]
        [InlineData(false, true, 0, 0, 100)]
        public void LayersAreBlendedByOpacityAndHiddenLayersLeftOut(bool bottomEnabled, bool topEnabled, int red, int green, int blue)
        {
            // The bottom layer is red 200 and the top is blue 200 at opacity 0.5. Both layers
            // enabled gives (100, 0, 100); the bottom alone gives (200, 0, 0); the top alone gives
            // (0, 0, 100).
            using (MiplImage bottom = Open(WriteImage("bottom.png", 60, 60, Color.FromArgb(200, 0, 0))))
            using (MiplImage top = Open(WriteImage("top.png", 60, 60, Color.FromArgb(0, 0, 200))))
            using (ProcessorWrapper processor = new ProcessorWrapper())
            {
                processor.AddImageLayer(bottom, 1);
                processor.AddImageLayer(top, 2);
                processor.SetLayerOpacity(2, 0.5f);
                processor.SetLayerEnabled(1, bottomEnabled);
                processor.SetLayerEnabled(2, topEnabled);

                // Processing must run before GetLastResultMiplImage can return the blended result.
                processor.StartProcessing(new ImageProcessorSettingsWrapper());

                using (MiplImage result = processor.GetLastResultMiplImage())
                using (Bitmap written = ExportAndRead(result))
                {
                    Assert.Equal(Color.FromArgb(red, green, blue).ToArgb(), written.GetPixel(30, 30).ToArgb());
                }
            }
        }

        [Theory]
        [InlineData(true, 20, 60)]
        [InlineData(false, 80, 60)]
        public void ExportCutsToTheCropOnlyWhenTheSettingsApplyIt(bool applyCrop, int width, int height)
        {
            using (MiplImage image = Open(WriteImage("a.png", 80, 60, Color.Red, Color.Black)))
            using (ProcessorWrapper processor = new ProcessorWrapper())
            {
                processor.AddImageLayer(image, 1);
                // The crop rectangle, at (0, 0) and 20 × 60, covers exactly the black left quarter
                // of the 80-pixel-wide image. Pixel (10, 30) is therefore black whether or not the
                // crop is applied; only the output size changes.
                processor.SetCropDescription(0f, new Point(0, 0), new Size(20, 60));

                using (MiplImage result = processor.GetExportImage(new ImageProcessorSettingsWrapper { IsApplyCrop = applyCrop }))
                using (Bitmap written = ExportAndRead(result))
                {
                    Assert.Equal(new Size(width, height), written.Size);
                    Assert.Equal(Color.Black.ToArgb(), written.GetPixel(10, 30).ToArgb());
                }
            }
        }

        [Theory]
        [InlineData("b.png", 60, 50, HDRPathesErrorEnum.None)]
        [InlineData("b.png", 70, 50, HDRPathesErrorEnum.WrongSize)]
        [InlineData("b.png", 50, 60, HDRPathesErrorEnum.WrongOrientation)]
        [InlineData("b.jpg", 60, 50, HDRPathesErrorEnum.WrongExtensions)]
        public void BracketsAreCheckedAgainstTheFirstImageBeforeMerging(string secondName, int secondWidth, int secondHeight, HDRPathesErrorEnum expected)
        {
            string first = WriteImage("a.png", 60, 50, Color.Gray);
            string second = WriteImage(secondName, secondWidth, secondHeight, Color.Gray);
            HdrWrapper hdr = new HdrWrapper();

            // The second image is checked against the first (60 × 50). The same size passes. 70 ×
            // 50 gives WrongSize, the swapped 50 × 60 gives WrongOrientation, and a .jpg among
            // .png files gives WrongExtensions. The message is empty only when the check passes,
            // and the recorded size is the first image's on success and Size.Empty otherwise.
            string message = hdr.GetHDRPathesError(new[] { first, second });

            Assert.Equal(expected, hdr.GetLastHDRPathesError());
            Assert.Equal(expected == HDRPathesErrorEnum.None, message.Length == 0);
            Assert.Equal(expected == HDRPathesErrorEnum.None ? new Size(60, 50) : Size.Empty, hdr.GetLastImagesSize());
        }
    }
}
