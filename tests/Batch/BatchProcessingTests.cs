/*
 * Runs single images and bracket groups through BatchProcessingProcessingModel and a whole run
 * through ProcessingModel, then checks what lands on disk. Each test works in its own temp folder:
 * it writes its input images, processes them with a fresh Processing and the app's processing
 * settings, and reads the output back to check its size, its pixel values or the number of files.
 * The constructor makes sure the holders are started before any of this. The folder is deleted in
 * a finally block, so inputs and outputs go away even when an assertion fails.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Models;
using Common.BatchProcessing.ViewModels;
using Common.BatchProcessing.ViewModels.Settings;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Models.BatchProcessing;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using Xunit;

namespace Tests.Batch
{
    /// <summary>
    /// One image of a batch run (BatchProcessingProcessingModel, which ProcessingModel calls for
    /// each group): opened, queued on its own processing and written at the export size; a group
    /// of brackets is merged into one image.
    /// </summary>
    [Collection("Program")]
    public class BatchProcessingTests
    {
        public BatchProcessingTests()
        {
            // xUnit builds a new instance for every test, so this runs before each one.
            ProgramHolders.Ensure();
        }

        [Fact]
        public void BatchWritesTheImageAtTheExportSize()
        {
            // The GUID in "N" format gives each test a folder name that no other test shares.
            string dir = Path.Combine(Path.GetTempPath(), "t-batch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string source = Path.Combine(dir, "IMG_01.png");
                using (var bitmap = new Bitmap(80, 60))
                {
                    bitmap.Save(source, ImageFormat.Png);
                }
                string output = Path.Combine(dir, "IMG_01-out.jpg");
                // The 80x60 source is exported at 40x30, which is half of each side and keeps the
                // 4:3 shape; Quality only matters for the JPEG format chosen here.
                var parameters = new ExportParameters { FileFormat = FileFormats.Jpeg, Width = 40, Height = 30, Quality = 80, ExportFilePath = output, FilePathOriginalMiddle = source };
                var model = new BatchProcessingProcessingModel(new Progress<int>());
                using (var processing = new Common.Core.Processing.Processing(ProcessingTypeEnum.Batch, AppStorages.AppSettings.ProcessingSettings, new FlipRotateInfo()))
                {
                    model.Process(new[] { source }, processing, null, parameters, false, new BatchHDRSettings(), CancellationToken.None);
                }

                using (var written = new Bitmap(output))
                {
                    // The size is read from the file on disk, so the test checks the resize that
                    // was actually written.
                    Assert.Equal(new Size(40, 30), written.Size);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    
        /// <summary>
        /// Two bracket groups, each run as ProcessingModel runs a group, with the settings the
        /// start made: each output is its group's merged mean, not its first frame.
        /// </summary>
        [Fact]
        public void BatchOfTwoBracketGroupsWritesOneMergedImagePerGroup()
        {
            string dir = Path.Combine(Path.GetTempPath(), "t-batch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Each inner array lists one group's frames as grey levels: group 0 has frames of
                // 40 and 120, group 1 has frames of 200 and 100.
                var groups = new[] { new[] { 40, 120 }, new[] { 200, 100 } };
                var model = new BatchProcessingProcessingModel(new Progress<int>());
                for (int group = 0; group < groups.Length; group++)
                {
                    var frames = new string[groups[group].Length];
                    for (int frame = 0; frame < frames.Length; frame++)
                    {
                        // Names come out as IMG_00, IMG_01, IMG_10 and IMG_11, and outputs as
                        // IMG_0-out and IMG_1-out.
                        frames[frame] = Path.Combine(dir, $"IMG_{group}{frame}.png");
                        using (var bitmap = new Bitmap(60, 50))
                        using (var graphics = Graphics.FromImage(bitmap))
                        {
                            int level = groups[group][frame];
                            graphics.Clear(Color.FromArgb(level, level, level));
                            bitmap.Save(frames[frame], ImageFormat.Png);
                        }
                    }
                    var parameters = new ExportParameters { FileFormat = FileFormats.Png, Width = 60, Height = 50, ExportFilePath = Path.Combine(dir, $"IMG_{group}-out.png"), FilePathOriginalMiddle = frames[0] };
                    using (var processing = new Common.Core.Processing.Processing(ProcessingTypeEnum.Batch, AppStorages.AppSettings.ProcessingSettings, new FlipRotateInfo()))
                    {
                        // The one model serves both groups, so its ResetEvent is reset before each
                        // group's Process call.
                        model.ResetEvent.Reset();
                        model.Process(frames, processing, null, parameters, false, new BatchHDRSettings(), CancellationToken.None);
                    }
                }

                using (var first = new Bitmap(Path.Combine(dir, "IMG_0-out.png")))
                using (var second = new Bitmap(Path.Combine(dir, "IMG_1-out.png")))
                {
                    // The means are (40+120)/2 = 80 and (200+100)/2 = 150; an output that kept
                    // only the first frame would read 40 and 200.
                    Assert.Equal(Color.FromArgb(80, 80, 80).ToArgb(), first.GetPixel(5, 5).ToArgb());
                    Assert.Equal(Color.FromArgb(150, 150, 150).ToArgb(), second.GetPixel(5, 5).ToArgb());
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// A run of the processing page over two loaded groups, one of them a file that isn't an
        /// image: the readable group is written, and the run ends and returns the other one as not
        /// processed instead of waiting for it for ever.
        /// </summary>
        [Fact]
        public void RunWithAFileThatIsNotAnImageEndsAndReturnsThatGroup()
        {
            string dir = Path.Combine(Path.GetTempPath(), "t-batch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string image = Path.Combine(dir, "IMG_01.png");
                using (var bitmap = new Bitmap(60, 50))
                {
                    bitmap.Save(image, ImageFormat.Png);
                }
                string notAnImage = Path.Combine(dir, "IMG_02.jpg");
                // Text saved under a .jpg name gives a file that cannot be decoded as an image.
                File.WriteAllText(notAnImage, "text");
                // Each file becomes its own single-frame group, so the run has two groups.
                var groups = new[] { image, notAnImage }.Select(file => new BracketViewModel(new PreviewViewModel(file, 100))).ToList();
                groups.ForEach(group => group.Images[0].Init(null));
                var data = new BatchData { Brackets = groups, BracketSettings = new BracketSettings() };
                // Setting the export directory to the test folder makes the written output
                // countable next to the inputs.
                new SettingsViewModel(data).NamingViewModel.ExportDirectory = dir;

                var run = new ProcessingModel(data, null, new Progress<int>()).Process(new Size(100, 100), CancellationToken.None, CancellationToken.None);

                // The 20-second bound makes a run that never ends fail the test instead of
                // blocking it.
                Assert.True(run.Wait(TimeSpan.FromSeconds(20)));
                // Only the group built from the text file comes back as not processed.
                Assert.Equal(new[] { groups[1] }, run.Result);
                // Three files are the two inputs plus the one output of the readable group.
                Assert.Equal(3, Directory.GetFiles(dir).Length);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
