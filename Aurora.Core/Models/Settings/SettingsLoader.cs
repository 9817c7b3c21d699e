/*
 * Holds Aurora processing toggles and keeps them as XML in a per-user file, inside an application
 * data folder named after the resource assembly. Save serializes the whole object, creating the
 * folder first. Load deserializes the file and copies values onto this instance, returning false
 * when the file is missing or reading fails. Only IsToneMappingEnabled survives the round trip,
 * because the other two flags are excluded from XML and keep their constructor defaults.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace Aurora.Core.Models.Settings
{
    [Serializable]
    public class SettingsLoader
    {
        public SettingsLoader()
        {
            IsToneMappingEnabled = true;
            IsAlignmentEnabled  = false;
            IsColorDenoiseEnabled = true;
        }
        public bool IsToneMappingEnabled { get; set; }

        [XmlIgnore]
        public bool IsAlignmentEnabled { get; set; }

        [XmlIgnore]
        public bool IsColorDenoiseEnabled { get; set; }

        const string _userSettingsFilename = "AuroraSettings.xml";
        static string _userSettingsDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), Application.ResourceAssembly.GetName().Name);
        static string _userSettingsPath = Path.Combine(_userSettingsDirectory, _userSettingsFilename);

        public void Save()
        {
            try
            {
                if (!Directory.Exists(_userSettingsDirectory))
                {
                    Directory.CreateDirectory(_userSettingsDirectory);
                }

                // Any exception from creating the folder, opening the file or serializing is
                // swallowed, so a failed save gives the caller no signal.
                using (var sr = new StreamWriter(_userSettingsPath))
                {
                    var serializer = new XmlSerializer(typeof(SettingsLoader));
                    serializer.Serialize(sr, this);
                }
            }
            catch { }
        }

        public bool Load()
        {
            if (!File.Exists(_userSettingsPath))
            {
                return false;
            }

            try
            {
                using (var sr = new StreamReader(_userSettingsPath))
                {
                   var serializer = new XmlSerializer(typeof(SettingsLoader));
                   // If the cast yields null, ReadSettings throws, and the catch turns that into a
                   // false result.
                   ReadSettings(serializer.Deserialize(sr) as SettingsLoader);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        void ReadSettings(SettingsLoader uiSettings)
        {
            this.IsToneMappingEnabled = uiSettings.IsToneMappingEnabled;
        }
        
         
    }
}
