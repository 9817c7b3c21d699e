using System;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.BatchProcessing.DataModels
{
    /// <summary>
    /// Size of the exported files
    /// </summary>
    [Serializable]
    public class ResizeSettings
    {
        public ResizeTypes ResizeType { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// Images smaller than the asked size keep their size
        /// </summary>
        public bool IsSuppressEnlarge { get; set; }
    }
}
