using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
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
    /// each group): opened, queued on its own processing and written at the export size.
    /// </summary>
    [Collection("Program")]
    public class BatchProcessingTests
    {
        public BatchProcessingTests()
        {
            ProgramHolders.Ensure();
        }

        [Fact]
        public void BatchWritesTheImageAtTheExportSize()
        {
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
                var parameters = new ExportParameters { FileFormat = FileFormats.Jpeg, Width = 40, Height = 30, Quality = 80, ExportFilePath = output, FilePathOriginalMiddle = source };
                var model = new BatchProcessingProcessingModel(new Progress<int>());
                using (var processing = new Common.Core.Processing.Processing(ProcessingTypeEnum.Batch, AppStorages.AppSettings.ProcessingSettings, new FlipRotateInfo()))
                {
                    model.Process(new[] { source }, processing, null, parameters, false, new BatchHDRSettings(), CancellationToken.None);
                }

                using (var written = new Bitmap(output))
                {
                    Assert.Equal(new Size(40, 30), written.Size);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
