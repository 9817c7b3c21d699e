/*
 * Builds the choices for each export setting as pairs of enum value and caption, ready to bind to
 * a combo box. Each call returns a new collection, so callers can bind or change one without
 * affecting another. Word captions go through Translate when the method runs, so they follow the
 * language current at that moment. Format, colour space and codec names stay as written. The
 * methods share no state and need no call order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Localizer.Helpers;

namespace Common.Infrastructure.DataModels.Export.Models
{
    /// <summary>
    /// The choices the export settings offer, each value with its caption, ready to bind to a
    /// combo box. Formats are the ones the exporter writes.
    /// </summary>
    public static class DataModelsToObservables
    {
        /// <summary>
        /// Only JPEG and TIFF are offered here, though ExportParameters.GetExtension also knows
        /// formats such as PNG and PDF.
        /// </summary>
        public static ObservableCollection<KeyValuePair<FileFormats, string>> GetFileFormats()
        {
            return new ObservableCollection<KeyValuePair<FileFormats, string>>
            {
                new KeyValuePair<FileFormats, string>(FileFormats.JPEG, "JPEG"),
                new KeyValuePair<FileFormats, string>(FileFormats.TIFF, "TIFF"),
            };
        }

        /// <summary>
        /// CreateMiplExportParameters maps AdobeRGB and ProPhotoRGB to the engine's profiles of the
        /// same name; any other value falls back to sRGB.
        /// </summary>
        public static ObservableCollection<KeyValuePair<ColorSpaces, string>> GetColorSpaces()
        {
            return new ObservableCollection<KeyValuePair<ColorSpaces, string>>
            {
                new KeyValuePair<ColorSpaces, string>(ColorSpaces.sRGB, "sRGB"),
                new KeyValuePair<ColorSpaces, string>(ColorSpaces.AdobeRGB, "Adobe RGB"),
                new KeyValuePair<ColorSpaces, string>(ColorSpaces.ProPhotoRGB, "ProPhoto RGB"),
            };
        }

        /// <summary>
        /// Bpp16 becomes an engine depth of 16 in CreateMiplExportParameters; every other value
        /// gives 8.
        /// </summary>
        public static ObservableCollection<KeyValuePair<ColorDepths, string>> GetColorDepths()
        {
            return new ObservableCollection<KeyValuePair<ColorDepths, string>>
            {
                new KeyValuePair<ColorDepths, string>(ColorDepths.Bpp8, "8 bit".Translate()),
                new KeyValuePair<ColorDepths, string>(ColorDepths.Bpp16, "16 bit".Translate()),
            };
        }

        /// <summary>
        /// GetCompressionType turns LZW into the engine's LZV and PackBits into RLE; None and any
        /// other value give NO.
        /// </summary>
        public static ObservableCollection<KeyValuePair<CompressionTypes, string>> GetCompressionTypes()
        {
            return new ObservableCollection<KeyValuePair<CompressionTypes, string>>
            {
                new KeyValuePair<CompressionTypes, string>(CompressionTypes.None, "None".Translate()),
                new KeyValuePair<CompressionTypes, string>(CompressionTypes.LZW, "LZW"),
                new KeyValuePair<CompressionTypes, string>(CompressionTypes.PackBits, "PackBits"),
            };
        }

        /// <summary>
        /// ActualSize is the choice GetDefaultParameters sets, so a fresh export starts at the
        /// first entry.
        /// </summary>
        public static ObservableCollection<KeyValuePair<ResizeTypes, string>> GetResizeTypes()
        {
            return new ObservableCollection<KeyValuePair<ResizeTypes, string>>
            {
                new KeyValuePair<ResizeTypes, string>(ResizeTypes.ActualSize, "Original Size".Translate()),
                new KeyValuePair<ResizeTypes, string>(ResizeTypes.LongEdge, "Long Edge".Translate()),
                new KeyValuePair<ResizeTypes, string>(ResizeTypes.ShortEdge, "Short Edge".Translate()),
                new KeyValuePair<ResizeTypes, string>(ResizeTypes.ExplicitDimensions, "Dimensions".Translate()),
            };
        }

        /// <summary>
        /// PixelsPerCentimetre is sent to the engine as DPC; any other unit is sent as DPI.
        /// </summary>
        public static ObservableCollection<KeyValuePair<ResolutionUnits, string>> GetResolutionUnits()
        {
            return new ObservableCollection<KeyValuePair<ResolutionUnits, string>>
            {
                new KeyValuePair<ResolutionUnits, string>(ResolutionUnits.PixelsPerInch, "pixels/inch".Translate()),
                new KeyValuePair<ResolutionUnits, string>(ResolutionUnits.PixelsPerCentimetre, "pixels/cm".Translate()),
            };
        }

        /// <summary>
        /// SharpenTypeCollections turns Low, Medium and High into amounts 25, 50 and 75 with radius
        /// 50; None yields null, so no sharpening is added.
        /// </summary>
        public static ObservableCollection<KeyValuePair<SharpenTypes, string>> GetSharpenTypes()
        {
            return new ObservableCollection<KeyValuePair<SharpenTypes, string>>
            {
                new KeyValuePair<SharpenTypes, string>(SharpenTypes.None, "None".Translate()),
                new KeyValuePair<SharpenTypes, string>(SharpenTypes.Low, "Low".Translate()),
                new KeyValuePair<SharpenTypes, string>(SharpenTypes.Medium, "Medium".Translate()),
                new KeyValuePair<SharpenTypes, string>(SharpenTypes.High, "High".Translate()),
            };
        }
    }
}
