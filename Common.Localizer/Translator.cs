using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Common.Infrastructure.Logics;

namespace Common.Localizer
{
    /// <summary>
    /// Gives the text for the chosen interface language and keeps that choice in the settings
    /// folder. No translations ship: the only language offered is the one the texts are written
    /// in, and Translate gives every text as written.
    /// </summary>
    public class Translator
    {
        private const string CultureFileName = "culture.txt";

        private static readonly Lazy<Translator> _instance = new Lazy<Translator>(() => new Translator());

        /// <summary>
        /// The language the texts in the code are written in.
        /// </summary>
        private static readonly CultureInfo _sourceCulture = new CultureInfo("en");

        private readonly Dictionary<string, string> _translations = new Dictionary<string, string>();

        public static Translator Instance => _instance.Value;

        private Translator()
        {
        }

        public string Translate(string text)
        {
            if (text == null)
            {
                return null;
            }

            string translation;
            return _translations.TryGetValue(text, out translation) ? translation : text;
        }

        /// <summary>
        /// The languages the interface can be shown in.
        /// </summary>
        public IEnumerable<CultureInfo> GetCultureInfos()
        {
            return new[] { _sourceCulture };
        }

        /// <summary>
        /// The saved language if it is one of GetCultureInfos, else the language the texts are
        /// written in.
        /// </summary>
        public CultureInfo GetCurrentCulture()
        {
            try
            {
                string path = GetCultureFilePath();
                if (File.Exists(path))
                {
                    string name = File.ReadAllText(path).Trim();
                    foreach (var culture in GetCultureInfos())
                    {
                        if (string.Equals(culture.Name, name, StringComparison.OrdinalIgnoreCase))
                        {
                            return culture;
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            return _sourceCulture;
        }

        /// <summary>
        /// Saves the chosen language; it is read at the next start.
        /// </summary>
        public void SaveCulture(CultureInfo culture)
        {
            if (culture == null)
            {
                return;
            }

            string path = GetCultureFilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, culture.Name);
        }

        private static string GetCultureFilePath()
        {
            return Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, CultureFileName);
        }
    }
}
