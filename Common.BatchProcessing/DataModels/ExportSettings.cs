using System;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.BatchProcessing.DataModels
{
    /// <summary>
    /// Format of the exported files
    /// </summary>
    [Serializable]
    public class ExportSettings
    {
        public FileFormats FileFormat { get; set; }

        public ColorSpaces ColorSpace { get; set; }

        public ColorDepths ColorDepth { get; set; }

        public CompressionTypes CompressionType { get; set; }

        /// <summary>
        /// Quality in percent
        /// </summary>
        public double Quality { get; set; }
    }
}
