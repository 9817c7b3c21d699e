/*
 * Holds fixed processing settings: a histogram background color and the preset and preset-group
 * file extensions, all read-only after construction.
 */
using System;
using System.Drawing;


namespace Common.Core.DataModels
{
    public class ProcessingSettings
    {
        public ProcessingSettings(

            Color histogramBackground,
            string presetFileExtension,
            string presetGroupFileExtension)
        {
            // Both extensions are required: a null or empty one throws a plain Exception before
            // any property is assigned, so no partly filled instance is created.
            if (string.IsNullOrEmpty(presetFileExtension))
            {
                throw new Exception("PresetFileExtension is null");
            }

            if (string.IsNullOrEmpty(presetGroupFileExtension))
            {
                throw new Exception("PresetGroupFileExtension is null");
            }
           
            HistogramBackground = histogramBackground;
            PresetFileExtension = presetFileExtension;
            PresetGroupFileExtension = presetGroupFileExtension;
        }

        public Color HistogramBackground { get; }
        public string PresetFileExtension { get; }
        public string PresetGroupFileExtension { get; }
    }
}
