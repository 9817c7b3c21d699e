/*
 * Holds the six parts of a batch run's settings, one property each; the properties start null, so
 * each part must be set before use.
 */
using System;
using Common.Core.DataModels;

namespace Common.BatchProcessing.DataModels
{
    /// <summary>
    /// Batch settings, stored as XML in the presets folder
    /// </summary>
    [Serializable]
    public class BatchSettings
    {
        public ExportSettings ExportSettings { get; set; }

        /// <summary>
        /// Holds the counter segments that IncrementCounter advances after each written file.
        /// </summary>
        public NamingSettings NamingSettings { get; set; }

        public BatchHDRSettings HDRSettings { get; set; }

        public PresetsSettings PresetsSettings { get; set; }

        public ResizeSettings ResizeSettings { get; set; }

        public SharpenSettings SharpenSettings { get; set; }
    }
}
