using System;
using System.Drawing;
using Common.BatchProcessing.DataModels;
using Common.Core.MiplModels;
using Common.Infrastructure.DataModels.Export.Enums;
using CyraTo;

namespace Common.BatchProcessing.Models
{
    /// <summary>
    /// Used for read original preview image
    /// </summary>
    public class PreviewModel
    {
        /// <summary>
        /// As the data comes asynchronously from a device - this method returns preview image to handler
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="previewWidth"></param>
        public System.Threading.Tasks.Task GetPreviewImage(string fileName, int previewWidth, IProgress<PreviewData> progress)
        {
            // Runs on a thread-pool thread. Report is called from that thread, and any hop back to
            // the UI is left to the IProgress implementation.
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var reader = new CommonWrapper();
                MiplImage miplImage = null;
                try
                {
                    miplImage = reader.OpenThumbnail(fileName, new Size(previewWidth, -1), ImageOpenFlagWrapper.ImageOpenFlagWrapperSizeLimit| 
                                     ImageOpenFlagWrapper.ImageOpenFlagWrapperAutoPreviewOrientation);
                }
                catch (Exception)
                {
                    // A file that can't be read is reported loaded with no image.
                }
                var image = miplImage?.GetImage();
                // Freezing lets the bitmap created on this worker thread be used by the UI thread.
                if (image != null && image.CanFreeze)
                {
                    image.Freeze();
                }

                progress.Report(new PreviewData() { Image = image, IsRaw = miplImage != null && miplImage.GetIsRaw() });
            });
        }

        public Size GetOriginalSize(string fileName)
        {
            var reader = new CommonWrapper();
            var size = reader.GetImageSize(fileName);
            return size;
        }

        public BatchExifData ReadExifData(string fileName)
        {
            var reader = new CommonWrapper();
            return reader.ReadBatchExif(fileName);
        }
        
    }
}
