/*
 * Supplies the naming settings with path helpers, the translated letter-case options and an
 * export-folder check. It holds no state, so its methods can be called in any order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Common.BatchProcessing.Enums;
using Common.Localizer.Helpers;

namespace Common.BatchProcessing.Models.Settings
{
    /// <summary>
    /// Model for the file naming settings
    /// </summary>
    public class NamingModel
    {
        /// <summary>
        /// Drops folder and extension. For example, C:\Photos\img.01.jpg gives img.01, because only
        /// the last dot starts the extension.
        /// </summary>
        public string GetFileName(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Includes the leading dot, as in .jpg. A path with no extension gives an empty string.
        /// </summary>
        public string GetExtension(string path)
        {
            return Path.GetExtension(path);
        }

        public ObservableCollection<KeyValuePair<NamingLetterCase, string>> GetNamingLetterCases()
        {
            return new ObservableCollection<KeyValuePair<NamingLetterCase, string>>
            {
                new KeyValuePair<NamingLetterCase, string>(NamingLetterCase.LeaveAsIs, TranslatorExtension.Translate("Leave as is")),
                new KeyValuePair<NamingLetterCase, string>(NamingLetterCase.LowerCase, TranslatorExtension.Translate("lowercase")),
                new KeyValuePair<NamingLetterCase, string>(NamingLetterCase.UpperCase, TranslatorExtension.Translate("UPPERCASE"))
            };
        }

        /// <summary>
        /// A chosen export folder must exist.
        /// </summary>
        public bool ValidateDirectory(string path)
        {
            // A null or empty path fails before the file system is queried.
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }
    }
}
