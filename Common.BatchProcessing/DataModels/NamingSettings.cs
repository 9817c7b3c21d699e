using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models.Settings;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;

namespace Common.BatchProcessing.DataModels
{
    /// <summary>
    /// Naming of the exported files: prefix, base and suffix segments joined with "_", the letter
    /// case of the whole name and the export folder.
    /// </summary>
    [Serializable]
    public class NamingSettings
    {
        private const string Separator = "_";

        public NamingSegment Prefix { get; set; }

        public NamingSegment Base { get; set; }

        public NamingSegment Suffix { get; set; }

        public NamingLetterCase LetterCase { get; set; }

        public string ExportDirectory { get; set; }

        public bool IsOverwriteWithoutWarning { get; set; }

        /// <summary>
        /// Name for the given source file name (without extension), as shown in the settings.
        /// </summary>
        public string GetExampleName(string fileName)
        {
            return GetName(fileName);
        }

        /// <summary>
        /// Name with the extension of the export format.
        /// </summary>
        public string GetMaskedName(string fileName, FileFormats fileFormat)
        {
            return GetName(fileName) + ExportParameters.GetExtension(fileFormat);
        }

        /// <summary>
        /// Full path in the export folder.
        /// </summary>
        public string GetMaskedFullName(string fileName, FileFormats fileFormat)
        {
            return Path.Combine(ExportDirectory, GetMaskedName(fileName, fileFormat));
        }

        /// <summary>
        /// Full path in the export folder that no file holds yet: " (n)" is added to the name.
        /// </summary>
        public string GetNewMaskedFullName(string fileName, FileFormats fileFormat)
        {
            string name = GetName(fileName);
            string extension = ExportParameters.GetExtension(fileFormat);
            string path;
            int index = 1;
            do
            {
                path = Path.Combine(ExportDirectory, $"{name} ({index}){extension}");
                index++;
            }
            while (File.Exists(path));

            return path;
        }

        /// <summary>
        /// Advances every counter segment after a file is written.
        /// </summary>
        public void IncrementCounter()
        {
            foreach (var segment in GetSegments().Where(s => s.Type == NamingType.Counter))
            {
                segment.IncrementCounter();
            }
        }

        private IEnumerable<NamingSegment> GetSegments()
        {
            return new[] { Prefix, Base, Suffix }.Where(s => s != null);
        }

        private string GetName(string fileName)
        {
            var values = GetSegments().Select(s => s.Type == NamingType.FileName ? fileName : s.Value)
                                      .Where(v => !string.IsNullOrEmpty(v));
            string name = string.Join(Separator, values);

            switch (LetterCase)
            {
                case NamingLetterCase.LowerCase:
                    return name.ToLowerInvariant();
                case NamingLetterCase.UpperCase:
                    return name.ToUpperInvariant();
                default:
                    return name;
            }
        }
    }
}
