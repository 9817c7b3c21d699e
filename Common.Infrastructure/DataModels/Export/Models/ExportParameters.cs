using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Models.FlipRotate;
using CyraTo;

namespace Common.Infrastructure.DataModels.Export.Models
{
    /// <summary>
    /// What an export writes and where: format, colour, compression, quality, resolution, size,
    /// sharpening and the target path. Stored with the common settings, so the last export's
    /// choices are kept. The file name's extension always follows FileFormat.
    /// </summary>
    [Serializable]
    public class ExportParameters
    {
        private const int DefaultQuality = 100;
        private const int DefaultResolution = 300;

        private string _directoryPath = string.Empty;
        private string _fileNameWithoutExtension = string.Empty;

        public FileFormats FileFormat { get; set; }
        public ColorDepths ColorDepth { get; set; }
        public ColorSpaces ColorSpace { get; set; }
        public CompressionTypes CompressionType { get; set; }
        public ResizeTypes ResizeType { get; set; }
        public ResolutionUnits ResolutionUnit { get; set; }
        public SharpenTypes SharpenType { get; set; }

        /// <summary>
        /// JPEG quality, 0 to 100.
        /// </summary>
        public double Quality { get; set; }
        public int Resolution { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// Path of the image the export is made from, so the exporter can tell when the export
        /// overwrites it.
        /// </summary>
        public string FilePathOriginalMiddle { get; set; }

        /// <summary>
        /// Full target path: folder, file name and the extension of FileFormat.
        /// </summary>
        public string ExportFilePath
        {
            get
            {
                return string.IsNullOrEmpty(_fileNameWithoutExtension)
                    ? string.Empty
                    : Path.Combine(_directoryPath ?? string.Empty, ExportFileName);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _directoryPath = string.Empty;
                    _fileNameWithoutExtension = string.Empty;
                    return;
                }

                _directoryPath = Path.GetDirectoryName(value) ?? string.Empty;
                ExportFileName = Path.GetFileName(value);
            }
        }

        /// <summary>
        /// File name with the extension of FileFormat; a name given with another extension gets
        /// it replaced.
        /// </summary>
        [XmlIgnore]
        public string ExportFileName
        {
            get
            {
                return string.IsNullOrEmpty(_fileNameWithoutExtension)
                    ? string.Empty
                    : _fileNameWithoutExtension + GetExtension(FileFormat);
            }
            set
            {
                _fileNameWithoutExtension = string.IsNullOrEmpty(value)
                    ? string.Empty
                    : Path.GetFileNameWithoutExtension(value);
            }
        }

        [XmlIgnore]
        public string ExportFileDirectoryPath
        {
            get { return _directoryPath; }
            set { _directoryPath = value ?? string.Empty; }
        }

        /// <summary>
        /// Names the export after the image at path (its name without extension); the folder
        /// stays, or is the fallback folder when none is set yet.
        /// </summary>
        public void SetFileName(string path)
        {
            ExportFileName = Path.GetFileName(path);
            if (string.IsNullOrEmpty(_directoryPath))
            {
                _directoryPath = GetFallbackDirectory();
            }
        }

        /// <summary>
        /// The engine's export settings for these parameters; flipRotateInfo (may be null) gives
        /// the orientation to write.
        /// </summary>
        public MiplExportParameters CreateMiplExportParameters(FlipRotateInfo flipRotateInfo)
        {
            return new MiplExportParameters
            {
                FileName = ExportFilePath,
                OriginalFileName = FilePathOriginalMiddle,
                FileType = GetExportFileType(FileFormat),
                Quality = (int)Math.Round(Math.Max(0, Math.Min(100, Quality))),
                ColorDepth = ColorDepth == ColorDepths.Bpp16 ? 16 : 8,
                ColorProfile = GetColorProfile(ColorSpace),
                CompressionType = GetCompressionType(CompressionType),
                Resolution = Resolution,
                ResolutionUnits = ResolutionUnit == ResolutionUnits.PixelsPerCentimetre ? ResolutionUnitsEnum.DPC : ResolutionUnitsEnum.DPI,
                ImageOrientation = flipRotateInfo?.GetImageOrientation() ?? ImageOrientationEnum.Normal
            };
        }

        /// <summary>
        /// 8-bit sRGB JPEG at full quality, 300 pixels per inch, the given size, no resize and no
        /// sharpening.
        /// </summary>
        public static ExportParameters GetDefaultParameters(Size size)
        {
            return new ExportParameters
            {
                FileFormat = FileFormats.JPEG,
                ColorDepth = ColorDepths.Bpp8,
                ColorSpace = ColorSpaces.sRGB,
                CompressionType = CompressionTypes.None,
                ResizeType = ResizeTypes.ActualSize,
                ResolutionUnit = ResolutionUnits.PixelsPerInch,
                SharpenType = SharpenTypes.None,
                Quality = DefaultQuality,
                Resolution = DefaultResolution,
                Width = size.Width,
                Height = size.Height
            };
        }

        /// <summary>
        /// What a plugin host gets back: an uncompressed 16-bit TIFF of the given size.
        /// </summary>
        public static ExportParameters GetPluginParameters(Size size)
        {
            ExportParameters parameters = GetDefaultParameters(size);
            parameters.FileFormat = FileFormats.TIFF;
            parameters.ColorDepth = ColorDepths.Bpp16;
            return parameters;
        }

        /// <summary>
        /// The folder exports go to when no earlier export folder exists: the user's pictures.
        /// </summary>
        public static string GetFallbackDirectory()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }

        /// <summary>
        /// The file extension of a format, with its dot.
        /// </summary>
        public static string GetExtension(FileFormats fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormats.JPEG:
                case FileFormats.Jpg:
                    return ".jpg";
                case FileFormats.JPEG_2000:
                    return ".jp2";
                case FileFormats.PNG:
                    return ".png";
                case FileFormats.TIFF:
                case FileFormats.Tif:
                    return ".tif";
                case FileFormats.PSD:
                    return ".psd";
                case FileFormats.PDF:
                    return ".pdf";
                case FileFormats.Webp:
                    return ".webp";
                case FileFormats.Mipl:
                    return ".mipl";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The engine names no TIFF, WebP or layered type; those keep the JPEG type and are told
        /// apart by the file name's extension.
        /// </summary>
        private static ExportFileTypeEnum GetExportFileType(FileFormats fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormats.Jpg:
                    return ExportFileTypeEnum.JPG;
                case FileFormats.JPEG_2000:
                    return ExportFileTypeEnum.JP2;
                case FileFormats.PNG:
                    return ExportFileTypeEnum.PNG;
                case FileFormats.PSD:
                    return ExportFileTypeEnum.PSD;
                case FileFormats.PDF:
                    return ExportFileTypeEnum.PDF;
                default:
                    return ExportFileTypeEnum.JPEG;
            }
        }

        private static ColorProfileEnum GetColorProfile(ColorSpaces colorSpace)
        {
            switch (colorSpace)
            {
                case ColorSpaces.AdobeRGB:
                    return ColorProfileEnum.AdobeRGB;
                case ColorSpaces.ProPhotoRGB:
                    return ColorProfileEnum.ProPhotoRGB;
                default:
                    return ColorProfileEnum.sRGB;
            }
        }

        private static ExportCompressionTypeEnum GetCompressionType(CompressionTypes compressionType)
        {
            switch (compressionType)
            {
                case CompressionTypes.LZW:
                    return ExportCompressionTypeEnum.LZV;
                case CompressionTypes.PackBits:
                    return ExportCompressionTypeEnum.RLE;
                default:
                    return ExportCompressionTypeEnum.NO;
            }
        }
    }
}
