/*
 * Holds the user's interface preferences and keeps them as an XML file in a per-user
 * application-data folder named after the WPF resource assembly. The constructor fills in
 * defaults. Load deserializes a second instance from the file and copies its properties onto this
 * one, and Save writes the whole object back. CommonSettings creates one instance, calls Load, and
 * calls Save right away when Load returns false, so a missing or unreadable file is replaced by
 * the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Settings;

namespace Common.Core.Models.Settings
{
    [Serializable]
    public class LoaderSettings
    {
        /// <summary>
        /// Evaluated once, when the type is first touched; it reads the name of the WPF
        /// application's resource assembly.
        /// </summary>
        private static string _userSettingsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), System.Windows.Application.ResourceAssembly.GetName().Name);
        private static string _userSettingsPath = Path.Combine(_userSettingsDirectory, "CommonSettings.xml");

        private const string _userSettingsFilename = "CommonSettings.xml";
        /// <summary>
        /// Capacity of the recent-filter list, also exposed through
        /// CommonSettings.RecentFiltersMaxCount.
        /// </summary>
        internal const int RecentFiltersBufferCapacity = 15;

        public bool ShowImageInfo { get; set; }
        public bool TutorialShowed { get; set; }
        public bool OnContinueTrialShowed { get; set; }
        public string BackgroundColorHEX { get; set; }
        public List<string> FavoritePresets { get; set; }
        public List<string> RecentLutFiles { get; set; }
        public LimitedUniqueList<string> RecentFilterIdentifiers { get; set; }
        public string PhotoshopPath { get; set; }
        public string LightroomPath { get; set; }
        public string LastRunnedAppVersion { get; set; }
        public string DefaultWorkspaceId { get; set; }
        public string WindowPlacementXmlBase64 { get; set; }
        public VisibilitySettings VisibilitySettings { get; set; }
        public ExportParameters ExportParameters { get; set; }
        public string CatalogPath { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor and runs it before setting
        /// properties, so any element missing from a saved file keeps the default assigned here.
        /// </summary>
        public LoaderSettings()
        {
            ShowImageInfo = true;
            TutorialShowed = false;
            OnContinueTrialShowed = false;
            BackgroundColorHEX = BackgroundColors.DefaultHex;
            FavoritePresets = new List<string>();
            RecentLutFiles = new List<string>();
            RecentFilterIdentifiers = new LimitedUniqueList<string>(RecentFiltersBufferCapacity);
            PhotoshopPath = string.Empty;
            LightroomPath = string.Empty;
            LastRunnedAppVersion = string.Empty;
            DefaultWorkspaceId = string.Empty;
            WindowPlacementXmlBase64 = string.Empty;
            VisibilitySettings = new VisibilitySettings();
            ExportParameters = new ExportParameters();
            CatalogPath = string.Empty;
        }

        /// <summary>
        /// Creates the folder if needed and rewrites the whole file; any exception, whether from
        /// I/O or serialization, is swallowed, so callers get no sign that the save failed.
        /// </summary>
        public void Save()
        {
            try
            {
                if (!Directory.Exists(_userSettingsDirectory))
                {
                    Directory.CreateDirectory(_userSettingsDirectory);
                }

                // StreamWriter opened this way overwrites an existing file instead of appending.
                using (StreamWriter s = new StreamWriter(_userSettingsPath))
                {

                    XmlSerializer xs = new XmlSerializer(typeof (LoaderSettings));
                    xs.Serialize(s, this);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns false when the file is missing or cannot be read or deserialized, and this
        /// object then keeps its constructor defaults; returns true only after every property has
        /// been copied.
        /// </summary>
        public bool Load()
        {
            if (!File.Exists(_userSettingsPath))
            {
                return false;
            }

            try
            {
                using (StreamReader r = new StreamReader(_userSettingsPath))
                {
                    XmlSerializer xs = new XmlSerializer(typeof (LoaderSettings));
                    // If the root element is not a LoaderSettings, `as` yields null, ReadSettings
                    // throws on its first line before assigning anything, and the catch turns that
                    // into false.
                    ReadSettings(xs.Deserialize(r) as LoaderSettings);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies each persisted property by plain assignment, so the lists and nested objects of
        /// the deserialized instance are shared, not cloned; a new property must be added here as
        /// well, or it is saved but never loaded.
        /// </summary>
        private void ReadSettings(LoaderSettings uiSettings)
        {
            ShowImageInfo = uiSettings.ShowImageInfo;
            TutorialShowed = uiSettings.TutorialShowed;
            OnContinueTrialShowed = uiSettings.OnContinueTrialShowed;
            BackgroundColorHEX = uiSettings.BackgroundColorHEX;
            FavoritePresets = uiSettings.FavoritePresets;
            RecentLutFiles = uiSettings.RecentLutFiles;
            RecentFilterIdentifiers = uiSettings.RecentFilterIdentifiers;
            PhotoshopPath = uiSettings.PhotoshopPath;
            LightroomPath = uiSettings.LightroomPath;
            LastRunnedAppVersion = uiSettings.LastRunnedAppVersion;
            DefaultWorkspaceId = uiSettings.DefaultWorkspaceId;
            WindowPlacementXmlBase64 = uiSettings.WindowPlacementXmlBase64;
            VisibilitySettings = uiSettings.VisibilitySettings;
            ExportParameters = uiSettings.ExportParameters;
            CatalogPath = uiSettings.CatalogPath;
        }
    }
}
