/*
 * Wraps the CyraTo imaging library (MiplImageReader, MiplEffectFactory) behind simple calls for
 * opening images and thumbnails, reading size, colour depth and EXIF batches, cancelling loads,
 * exporting, and getting frozen WPF bitmaps. Every instance method creates a fresh reader for its
 * single call, so the class keeps no state between calls. An error code from an open becomes an
 * Exception whose message comes from ParseError. Sized opens and thumbnails also pass through
 * GetCheckedToRawImage, which can return null for RAW images depending on application permissions.
 */
using Common.Localizer.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using CyraTo;

namespace Common.Core.MiplModels
{
    public class CommonWrapper
    {
        /// <summary>
        /// Opens at full size; unlike the sized overload, the result does not go through the RAW
        /// permission check, so a RAW image is returned whatever the permissions.
        /// </summary>
        public MiplImage OpenImage(string fileName, ImageOpenFlagWrapper flag)
        {
            var image = new MiplImageReader();
            MiplReaderErrorCode code = image.OpenImage(fileName, flag);
            if (code != MiplReaderErrorCode.MIPL_READER_NO_ERROR)
            {
                throw new Exception(ParseError(code, fileName));
            }
            return image.GetImage();
        }

        public MiplImage OpenImage(string fileName, Size requestedSize, ImageOpenFlagWrapper flag)
        {
            var image = new MiplImageReader();
            MiplReaderErrorCode code = image.OpenImage(fileName, requestedSize, flag);
            if (code != MiplReaderErrorCode.MIPL_READER_NO_ERROR)
            {
                throw new Exception(ParseError(code, fileName));
            }
            var src = image.GetImage();
            // Unlike the unsized overload, a RAW image may come back as null here, so callers must
            // handle null as well as the thrown Exception.
            return GetCheckedToRawImage(src);
        }

        public MiplImage OpenThumbnail(string fileName, Size requestedSize, ImageOpenFlagWrapper flag)
        {
            var miplImageReader = new MiplImageReader();
            MiplImage image = miplImageReader.OpenThumbnail(fileName, requestedSize);
            // A null thumbnail falls back to a full open at the requested size, which throws on a
            // reader error instead of returning null.
            if (image == null)
            {
                return OpenImage(fileName, requestedSize, flag);
            }

            return GetCheckedToRawImage(image);
        }


        public Size GetImageSize(string fileName)
        {
            var image = new MiplImageReader();
            return image.GetImageSize(fileName);
        }

        public int GetColorDepth(string fileName)
        {
            var image = new MiplImageReader();
            return image.GetColorDepth(fileName);
        }

        public void CancelImageLoad(string path)
        {
            var imageReader = new MiplImageReader();
            imageReader.CancelLoad(path);
        }

        public void CancellAllLoads()
        {
            var imageReader = new MiplImageReader();
            imageReader.CancelAllTasks();
        }

        /// <summary>
        /// Gets the original image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns></returns>
        public BitmapSource GetOriginalImage(MiplImage image)
        {
            var bitmap = image.GetImage();
            // Freezing makes the bitmap read-only so WPF lets other threads, such as the UI
            // thread, use it; CanFreeze guards against bitmaps that cannot be frozen.
            if (bitmap.CanFreeze)
            {
                bitmap.Freeze();
            }
            return bitmap;
        }

        /// <summary>
        /// Gets the image data.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns></returns>
        public MiplImageData GetImageData(MiplImage image)
        {
            return image.GetImageData();
        }
        /// <summary>
        /// Gets the original image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="imageRect">The image rect.</param>
        /// <param name="imageSize">Size of the image.</param>
        /// <returns></returns>
        public BitmapSource GetOriginalImage(MiplImageData image, Rectangle imageRect, Size imageSize)
        {
            var bitmap = image.GetImage(imageSize);
            if (bitmap.CanFreeze)
            {
                bitmap.Freeze();
            }
            return bitmap;
        }

        /// <summary>
        /// Writes the image to file.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public bool WriteImageToFile(MiplImage image, MiplExportParameters parameters)
        {
            var imageReader = new MiplImageReader();
            // Fills OriginalFileName from FileName when it is empty; this changes the caller's
            // parameters object, so the new value remains after the call.
            if (string.IsNullOrEmpty(parameters.OriginalFileName))
            {
                parameters.OriginalFileName = parameters.FileName;
            }
            return imageReader.WriteImageToFile(image, parameters);
        }

        public bool WriteImageToFile(List<MiplImage> layers, MiplExportParameters parameters)
        {
            var imageReader = new MiplImageReader();
            return imageReader.WriteImageToFile(layers, parameters);
        }

        public BatchExifData ReadBatchExif(string fileName)
        {
            var imageReader = new MiplImageReader();
            return imageReader.ReadBatchExif(fileName);
        }

        /// <summary>
        /// Parse the code of the error to localized text.
        /// </summary>
        /// <param name="code"> Type of the error. </param>
        /// <param name="fileName"></param>
        /// <returns> Localized text with error message/</returns>
        private string ParseError(MiplReaderErrorCode code, string fileName)
        {
            // Known codes map to specific translated messages, and only the read error includes
            // the file name; any other code gets a generic message.
            switch (code)
            {
                case MiplReaderErrorCode.ERROR_IMAGE_SIZE:
                    return TranslatorExtension.Translate("Incorrect image size.\nThe minimum image size is 50x50 pixels.");
                case MiplReaderErrorCode.ERROR_IMAGE_READ:
                    return string.Format(TranslatorExtension.Translate("The file {0} could not be opened.\nIt may be damaged or use a file format that application doesn't recognize."), fileName);
                case MiplReaderErrorCode.ERROR_IMAGE_NOF_FOUND:
                    return TranslatorExtension.Translate("Incorrect image. File not found.");
                default:
                    return TranslatorExtension.Translate("Incorrect image.");
            }
        }

        private MiplImage GetCheckedToRawImage(MiplImage image)
        {
            if (image != null)
            {
                bool isRAW = image.GetIsRaw();
                // Returns the image unless all three hold: it is RAW, ApplicationHelper reports
                // IsLuminar, and the RawAlternative permission is off. For example, a RAW file
                // opened with IsLuminar true and RawAlternative disabled yields null.
                if (!isRAW || !ApplicationHelper.Instance.IsLuminar ||
                    ApplicationHelper.Instance.IsEnabled(PermissionEnum.RawAlternative))
                {
                    return image;
                }
                return null;
            }
            return image;
        }

        /// <summary>
        /// Static, so it needs no wrapper instance; a new MiplEffectFactory is made on each call to
        /// list the parameters for the effect identifier.
        /// </summary>
        public static List<MiplParameter> GetEffectParameters(string identifierEffect)
        {
            var pluginEffect = new MiplEffectFactory();
            return pluginEffect.GetEffectParameters(identifierEffect);
        }
    }
}
