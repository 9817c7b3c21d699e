using System;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.BatchProcessing.DataModels
{
    /// <summary>
    /// Output sharpening of the exported files
    /// </summary>
    [Serializable]
    public class SharpenSettings
    {
        public SharpenTypes SharpenType { get; set; }
    }
}
