internal partial class MiplNative {
    /// <summary>
    /// Translates each CyraTo export type to the mipl member of the same name, one case per type,
    /// so JPEG and JPG stay separate values rather than being merged.
    /// </summary>
    internal static mipl.ExportFileType ToExportFileType(CyraTo.ExportFileTypeEnum filetype) {
        mipl.ExportFileType exportType;
        switch (filetype) {
        case CyraTo.ExportFileTypeEnum.GIF:
            exportType = mipl.ExportFileType.GIF;
            break;
        case CyraTo.ExportFileTypeEnum.JPEG:
            exportType = mipl.ExportFileType.JPEG;
            break;
        case CyraTo.ExportFileTypeEnum.JPG:
            exportType = mipl.ExportFileType.JPG;
            break;
        case CyraTo.ExportFileTypeEnum.JP2:
            exportType = mipl.ExportFileType.JP2;
            break;
        case CyraTo.ExportFileTypeEnum.PDF:
            exportType = mipl.ExportFileType.PDF;
            break;
        case CyraTo.ExportFileTypeEnum.PNG:
            exportType = mipl.ExportFileType.PNG;
            break;
        case CyraTo.ExportFileTypeEnum.PSD:
            exportType = mipl.ExportFileType.PSD;
            break;
        // Any value without a case, including an integer cast to the enum, becomes Unknown instead
        // of raising an error.
        default:
            exportType = mipl.ExportFileType.Unknown;
            break;
        }
        return exportType;
    }
    internal static mipl.ResolutionUnits ToResolutionUnits(CyraTo.ResolutionUnitsEnum units) {
        // Only DPC selects centimetres; every other value, including any unlisted one, falls back
        // to DotsPerInch.
        return units == CyraTo.ResolutionUnitsEnum.DPC
            ? mipl.ResolutionUnits.DotsPerCentimeter
            : mipl.ResolutionUnits.DotsPerInch;
    }
}
