using System;

namespace Common.Infrastructure.DataModels.Export.Enums
{
    /// <summary>
    /// Serializable, so new formats should be appended to keep existing saved values valid.
    /// </summary>
    [Serializable]
    public enum FileFormats
    {
        JPEG,
        JPEG_2000,
        PNG,
        TIFF,
        PSD,
        PDF
    }
}
