using System;

namespace Common.BatchProcessing.DataModels
{
    /// <summary>
    /// Preset applied to every image; group 0 means no preset
    /// </summary>
    [Serializable]
    public class PresetsSettings
    {
        public int GroupID { get; set; }

        public string Uuid { get; set; }

        /// <summary>
        /// Preset strength in percent
        /// </summary>
        public int Amount { get; set; }
    }
}
