/*
 * Merges bracketed exposures into an HDR image and validates the input paths before a merge.
 * GetHDRPathesError runs its checks in a fixed order and stops at the first failure, returning a
 * translated message or the empty string. It records the outcome in fields that
 * GetLastHDRPathesError and GetLastImagesSize then report, so call it before reading those
 * getters. MakeHDR runs the merge through MiplHDR, stores the merged image and middle data in
 * properties, and forwards progress phases to the MakeHDRStatus event. Size and depth queries go
 * through a shared CommonWrapper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using CyraTo;

namespace Common.Core.MiplModels
{
    public class HdrWrapper
    {
        private readonly CommonWrapper _commonWrapper;
        /// <summary>
        /// Size of the first image, set only when validation passes; it is Size.Empty after any
        /// failure.
        /// </summary>
        private Size _lastImagesSize;
        /// <summary>
        /// Outcome of the most recent validation; None on success.
        /// </summary>
        private HDRPathesErrorEnum _lastHDRPathesError;

        /// <summary>
        /// Both properties hold the results of the latest MakeHDR call and stay null until one
        /// completes.
        /// </summary>
        public MiplImage MiplImage { get; private set; }

        public MiplImageData MiplMiddle { get; private set; }

        /// <summary>
        /// Raised with each progress phase that MiplHDR reports through MakeHDRCallBack during a
        /// merge.
        /// </summary>
        public event Action<int> MakeHDRStatus;

        public HdrWrapper()
        {
            _commonWrapper = new CommonWrapper();
        }

        /// <summary>
        ///     Creates HDR from bracketed pathToFiles
        /// </summary>
        /// <param name="pathToFiles">Path to pathToFiles</param>
        public void MakeHDR(string[] pathToFiles, HDRSettingWrapper settings)
        {
            var hdr = new MiplHDR();
            // MakeHDRCallBack is passed in as the progress delegate; the result is a pair whose
            // first item is the merged image and whose second item is the middle image data.
            var result = hdr.MakeHDR(pathToFiles.ToList(), settings, MakeHDRCallBack);
            MiplImage = result.Item1;
            MiplMiddle = result.Item2;
            // Disposed only after both results have been copied into the properties.
            hdr.Dispose();
        }

        /// <summary>
        /// Calls the MiplHDR.ConnectHDRMergingDelegate for send alert max progress bar
        /// </summary>
        /// <param name="phase">Current progress phase</param>
        public void MakeHDRCallBack(int phase)
        {
            RaiseMakeHDRStatus(phase);
        }

        /// <summary>
        /// The attribute lets a .NET Framework catch block see an AccessViolationException raised
        /// in native code; without it the process would terminate instead.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static List<KeyValuePair<string, float>> SortPathsByEV(List<string> pathToFiles)
        {
            MiplHDR mipl = new MiplHDR();
            try
            {
                // Returns each path paired with its exposure value as reported by MiplHDR.
                return mipl.SortPathsByEV(pathToFiles);

            }
            catch (AccessViolationException)
            {
                // The native fault is rethrown as a NullReferenceException, so callers must catch
                // that type and not AccessViolationException.
                throw new NullReferenceException("Mipl failed to open image file(s)");
            }
        }

        /// <summary>
        /// Parse the code of the error to localized text.
        /// </summary>
        /// <param name="code"> Type of the error. </param>
        /// <param name="fileName"></param>
        /// <returns> Localized text with error message/</returns>
        private string ParseError(MiplReaderErrorCode code, string fileName)
        {

            switch (code)
            {
                case MiplReaderErrorCode.ERROR_IMAGE_SIZE:
                    return Localizer.Helpers.TranslatorExtension.Translate("Incorrect image size.\\nThe minimum image size is 50x50 pixels.");
                case MiplReaderErrorCode.ERROR_IMAGE_READ:
                    return string.Format(Localizer.Helpers.TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."), fileName);
                case MiplReaderErrorCode.ERROR_IMAGE_NOF_FOUND:
                    return Localizer.Helpers.TranslatorExtension.Translate("Incorrect image. File not found.");
                default:
                    return Localizer.Helpers.TranslatorExtension.Translate("Incorrect image.");

            }

        }

        /// <summary>
        /// Checks the pathes to files before HDR merging.
        /// </summary>
        /// <param name="pathToFiles"></param>
        /// <returns></returns>
        public string GetHDRPathesError(string[] pathToFiles)
        {
            // An empty message means success; every failure path sets a translated message (or,
            // for RAW, the extension) and the matching error value, then returns at once.
            string message = string.Empty;
            // State is reset first so that a failed call never keeps the size or error of an
            // earlier call.
            _lastImagesSize = Size.Empty;
            _lastHDRPathesError = HDRPathesErrorEnum.None;


            if (pathToFiles == null || !pathToFiles.Any())
            {
                message = Localizer.Helpers.TranslatorExtension.Translate("No files to open.");
                _lastHDRPathesError = HDRPathesErrorEnum.NoFiles;
                return message;
            }

            // Without the HDRMerge permission, more than three paths are rejected; for example,
            // four brackets fail here before any file is read.
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.HDRMerge))
            {
                if (pathToFiles.Length > 3)
                {
                    message = Localizer.Helpers.TranslatorExtension.Translate("Aurora HDR Express can not merge more than 3 brackets.\\nTo merge 4 and more exposure brackets, get Aurora HDR 2018.\\nYou’ll also get access to additional tools and features.");
                    _lastHDRPathesError = HDRPathesErrorEnum.NotEnoughImages;
                    return message;
                }
            }

            if (!Common.Infrastructure.Common.ImageFileTypes.CheckFileName(pathToFiles[0]))
            {
                message = string.Format(Localizer.Helpers.TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."), pathToFiles[0]);
                _lastHDRPathesError = HDRPathesErrorEnum.NotSupported;
                return message;
            }

            var extemsion = Path.GetExtension(pathToFiles[0]);

            // When RawAlternative is off, a RAW first file is rejected; the returned message is
            // the raw extension itself, not a sentence, and the caller formats it.
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.RawAlternative))
            {
                if (Common.Infrastructure.Common.ImageFileTypes.IsRawExtension(extemsion?.ToLower()))
                {
                    message = extemsion;
                    _lastHDRPathesError = HDRPathesErrorEnum.RAW;
                    return message;
                }
            }

            // An empty size is treated as an unreadable or unsupported file.
            Size lastImageSize = GetImageSize(pathToFiles[0]);
            if (lastImageSize == Size.Empty)
            {
                message = string.Format(Localizer.Helpers.TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."), pathToFiles[0]);
                _lastHDRPathesError = HDRPathesErrorEnum.NotSupported;
                return message;
            }

            // A single file passes once its size is known; its depth is not read because there is
            // nothing to compare it with.
            if (!pathToFiles.Skip(1).Any())
            {
                _lastImagesSize = lastImageSize;
                return message;
            }
            var depth = GetColorDepth(pathToFiles[0]);
            // Every later file is compared with the first, since lastImageSize is never updated in
            // the loop. The checks run in this order: readable size, same dimensions in either
            // orientation, same width, supported name, same extension, same bit depth.
            for (int i = 1; i < pathToFiles.Length; i++)
            {
                string pathToFile = pathToFiles[i];
                var size = GetImageSize(pathToFile);
                if (size == Size.Empty)
                {
                    message = string.Format(Localizer.Helpers.TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."), pathToFile);
                    _lastHDRPathesError = HDRPathesErrorEnum.NotSupported;
                    return message;
                }
                if (!AreSizesSimilar(size, lastImageSize))
                {
                    // i + 1 gives the 1-based position of the file in the message, so the second
                    // path is reported as image 2.
                    message = string.Format(Localizer.Helpers.TranslatorExtension.Translate("Error\\nFirst image is {0} but image {1} is {2}.\\nImages do not have the same width and height."), lastImageSize, i + 1, size);
                    _lastHDRPathesError = HDRPathesErrorEnum.WrongSize;
                    return message;
                }
                // Reached only when the dimensions match, possibly swapped; a different width then
                // means a rotated image, for example 6000x4000 against 4000x6000.
                if(size.Width != lastImageSize.Width)
                {
                    message = Localizer.Helpers.TranslatorExtension.Translate("Error\\nImages do not have the same orientation.");
                    _lastHDRPathesError = HDRPathesErrorEnum.WrongOrientation;
                    return message;
                }
                if (!Common.Infrastructure.Common.ImageFileTypes.CheckFileName(pathToFile))
                {
                    message = string.Format(Localizer.Helpers.TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."), pathToFile);
                    _lastHDRPathesError = HDRPathesErrorEnum.NotSupported;
                    return message;
                }
                if (!IsExtentionsEqual(Path.GetExtension(pathToFile), extemsion))
                {
                    message = Localizer.Helpers.TranslatorExtension.Translate("Error\\nAll images should have the same file extension.");
                    _lastHDRPathesError = HDRPathesErrorEnum.WrongExtensions;
                    return message;
                }
                if(GetColorDepth(pathToFile) != depth)
                {
                    message = Localizer.Helpers.TranslatorExtension.Translate("Error\\nImages do not have the same number of bits per channel.");
                    _lastHDRPathesError = HDRPathesErrorEnum.ColorDepth;
                    return message;
                }
            }

            _lastImagesSize = lastImageSize;
            return message;
        }

        public Size GetLastImagesSize()
        {
            return _lastImagesSize;
        }

        public HDRPathesErrorEnum GetLastHDRPathesError()
        {
            return _lastHDRPathesError;
        }

        /// <summary>
        ///     Returns image size.
        /// </summary>
        /// <param name="pathToFile">path to image.</param>
        /// <returns></returns>
        public Size GetImageSize(string pathToFile)
        {
            return _commonWrapper.GetImageSize(pathToFile);
        }

        public int GetColorDepth(string fileName)
        {
            return _commonWrapper.GetColorDepth(fileName);
        }
        
        /// <summary>
        /// Check sizes(raws, cols) is similar
        /// </summary>
        /// <param name="size1">Size of first object</param>
        /// <param name="size2">Size of second object</param>
        /// <returns>Result of compare.</returns>
        private static bool AreSizesSimilar(Size size1, Size size2)
        {
            // True for equal sizes or for width and height swapped, so 6000x4000 and 4000x6000
            // count as similar while 6000x4000 and 5000x4000 do not.
            return size1.Height == size2.Height && size1.Width == size2.Width ||
                   size1.Height == size2.Width && size1.Width == size2.Height;
        }

        private void RaiseMakeHDRStatus(int phase)
        {
            // Does nothing when no handler is subscribed.
            if (MakeHDRStatus != null)
            {
                MakeHDRStatus(phase);
            }
        }

        private bool IsExtentionsEqual(string ext1, string ext2)
        {
            // Empty or missing extensions never match, so a file without an extension fails the
            // extension check.
            if (string.IsNullOrEmpty(ext1) || string.IsNullOrEmpty(ext2))
            {
                return false;
            }
            if (ext1.ToLower() == ext2.ToLower())
            {
                return true;
            }
            // The comparison ignores case and treats .tif and .tiff as the same, so .TIF matches
            // .tiff.
            if (ext1.ToLower() == ".tiff" || ext1.ToLower() == ".tif")
            {
                if (ext2.ToLower() == ".tiff" || ext2.ToLower() == ".tif")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
