/*
 * Manages batch settings stored as XML files in a Batch Processing folder under the user's
 * application data, in a folder named after the app's assembly. Construction tries the last-used
 * file in the Default subfolder and falls back to built-in defaults. The Mail and Web presets
 * start from those defaults and override a few fields. Reading, building defaults and applying
 * presets replace _data.Settings and copy the HDR flags from the current bracket settings, while
 * saving writes _data.Settings back. Named presets sit at the top level, so listing them leaves
 * out the last-used file.
 */
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models.Base;
using Common.Core.DataModels;
using Common.Infrastructure.Common;
using Common.Infrastructure.DataModels.Export.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace Common.BatchProcessing.Models
{
    public class SettingsModel : BatchBaseModel
    {
        #region Properties

        /// <summary>
        /// Set true once the last-used file has been read; nothing here sets it back to false.
        /// </summary>
        public bool IsLastUsedAvaliable { get; set; }

        #endregion

        #region Private Fields

        /// <summary>
        /// Root folder for all settings files; names passed to the public methods are relative to
        /// it.
        /// </summary>
        private readonly string _settingsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                         Application.ResourceAssembly.GetName().Name,
                                                         "Data",
                                                         "Batch Processing");
        private readonly string _extension = ".xml";
        private readonly string _defaultsDir = "Default";
        private readonly string _lastUsed = "last_used";
        #endregion

        #region Constructor

        public SettingsModel(BatchData data) : base(data)
        {
            SetLastUsedSettings();
        }

        #endregion

        #region  Public Methods

        public void SetLastUsedSettings()
        {

            // The full path built here goes through GetPathForFileName again inside ReadSettings.
            // Path.Combine keeps a rooted second part, so the file read ends in .xml.xml, which
            // matches what SaveLastUsedSettings writes; both sides must stay in step.
            string lastUsedFileName = GetPathForFileName(Path.Combine(_defaultsDir, _lastUsed));

            if (ReadSettings(lastUsedFileName, true))
            {
                // Only a loaded settings file has its export folder checked; if the folder cannot
                // be created, the setting is cleared.
                CheckAndCreateDirectory();

                return;
            }

            SetDefaultSettings();
        }

        public void SaveLastUsedSettings()
        {

            if (!Directory.Exists(Path.Combine(_settingsDirectory, _defaultsDir)))
            {
                Directory.CreateDirectory(Path.Combine(_settingsDirectory, _defaultsDir));
            }

            string lastUsedFileName = GetPathForFileName(Path.Combine(_defaultsDir, _lastUsed));
            // SaveSettings creates only the top folder, so the Default subfolder is created above
            // first.
            SaveSettings(lastUsedFileName);
        }

        public IEnumerable<SettingsPresetData> GetSettingsFiles()
        {
            // Returns null, not an empty sequence, when the folder does not exist yet, so callers
            // must check. The sequence is built lazily, and each entry is named by its file name
            // without .xml.
            if (!Directory.Exists(_settingsDirectory))
            {
                return null;
            }

            return Directory.GetFiles(_settingsDirectory, $"*{_extension}", SearchOption.TopDirectoryOnly).Select(f => new SettingsPresetData
            {
                Name = Path.GetFileNameWithoutExtension(f),
                Exist = true
            });
        }

        public bool ReadSettings(string fileName, bool lastUsed = false)
        {
            BatchSettings settings = new BatchSettings();
            string path = GetPathForFileName(fileName);
            // A missing file, or any read or parse error, returns false and leaves _data.Settings
            // as it was.
            if (!File.Exists(path))
            {
                return false;
            }

            try
            {
                string xml = File.ReadAllText(path);
                EncodingHelper.FromXmlString(ref settings, xml);

                // The HDR flags follow the current bracket settings, not the values saved in the
                // file.
                settings.HDRSettings.IsBracketed = _data.BracketSettings.IsBracketed;
                settings.HDRSettings.SingleImageHDR = _data.BracketSettings.IsSingleImageHDR;
                _data.Settings = settings;

                if (lastUsed)
                {
                    this.IsLastUsedAvaliable = true;
                }

                return true;
            }
            catch
            {
                return false;
            }

        }

        public string GetFirstFileName()
        {
            // Needs at least one bracket whose first entry has an image; otherwise FirstOrDefault
            // yields null and the call throws.
            return _data.Brackets.FirstOrDefault().Images.FirstOrDefault().FullName;
        }

        public void DeleteSettings(string fileName)
        {
            string path = GetPathForFileName(fileName);
            if (!File.Exists(path))
            {
                return;
            }

            try
            {
                // A missing file is ignored above and delete errors are swallowed, so the caller
                // gets no sign of failure.
                File.Delete(path);
            }
            catch
            {
            }
        }

        public bool SaveSettings(string fileName)
        {
            try
            {
                if (!Directory.Exists(_settingsDirectory))
                {
                    // Only the top folder is created; a name with a subfolder needs that folder to
                    // exist already.
                    Directory.CreateDirectory(_settingsDirectory);
                }

                var xml = EncodingHelper.ToXmlString(_data.Settings);
                File.WriteAllText(GetPathForFileName(fileName), xml);

                return true;
            }
            catch
            {
                // Any write or serialization failure returns false.
                return false;
            }

        }

        public void SetMailSettings()
        {

            // Mail preset: lower-case names, quality 70 (76 after ProcessingModel's mapping),
            // fitted inside 500 by 400.
            SetDefaultSettings();

            _data.Settings.NamingSettings.LetterCase = NamingLetterCase.LowerCase;
            _data.Settings.ExportSettings.Quality = 70;
            _data.Settings.ResizeSettings.Width = 500;
            _data.Settings.ResizeSettings.Height = 400;
            _data.Settings.ResizeSettings.ResizeType = ResizeTypes.FitInside;
        }

        public void SetWebSettings()
        {
            // Web preset: quality 87 (89.6 after mapping), fitted inside 1200 by 800, with
            // everything else taken from the defaults.
            SetDefaultSettings();
            _data.Settings.ExportSettings.Quality = 87;
            _data.Settings.ResizeSettings.Width = 1200;
            _data.Settings.ResizeSettings.Height = 800;
            _data.Settings.ResizeSettings.ResizeType = ResizeTypes.FitInside;
        }
        #endregion

        #region Private Methods

        private void SetDefaultSettings()
        {
            // Defaults: Jpeg at quality 80, the file name plus a counter suffix starting at 1, and
            // no resizing, although an 800 by 600 size is filled in.
            ExportSettings exportSettings = new ExportSettings
            {
                FileFormat = FileFormats.Jpeg,
                ColorSpace = ColorSpaces.sRGB,
                ColorDepth = ColorDepths.Default,
                CompressionType = CompressionTypes.Default,
                Quality = 80
            };

            NamingSettings nameSettings = new NamingSettings()
            {
                Prefix = new Models.Settings.NamingSegment { Type = NamingType.None },
                Base = new Models.Settings.NamingSegment { Type = NamingType.FileName },
                Suffix = new Models.Settings.NamingSegment { Type = NamingType.Counter },
                LetterCase = NamingLetterCase.LeaveAsIs
            };

            var hdrSettings = new BatchHDRSettings
            {
                SingleImageHDR = _data.BracketSettings.IsSingleImageHDR,
                IsBracketed = _data.BracketSettings.IsBracketed
            };

            PresetsSettings presetsSettings = new PresetsSettings
            {
                GroupID = 0,
                Amount = 100
            };

            ResizeSettings resizeSettings = new ResizeSettings
            {
                IsSuppressEnlarge = true,
                Height = 600,
                Width = 800,
                ResizeType = ResizeTypes.None
            };

            SharpenSettings sharpenSettings = new SharpenSettings
            {
                SharpenType = SharpenTypes.None
            };

            _data.Settings = new BatchSettings()
            {
                ExportSettings = exportSettings,
                NamingSettings = nameSettings,
                HDRSettings = hdrSettings,
                PresetsSettings = presetsSettings,
                ResizeSettings = resizeSettings,
                SharpenSettings = sharpenSettings,
            };
        }

        /// <summary>
        /// Any failure to create the export folder, including an unset path, clears the path to
        /// empty rather than throwing.
        /// </summary>
        public void CheckAndCreateDirectory()
        {
            if (!Directory.Exists(_data.Settings.NamingSettings.ExportDirectory))
            {
                try
                {
                    Directory.CreateDirectory(_data.Settings.NamingSettings.ExportDirectory);
                }
                catch
                {
                    _data.Settings.NamingSettings.ExportDirectory = string.Empty;
                }
            }
        }

        private string GetPathForFileName(string fileName)
        {
            // For example, "Web" becomes the settings folder plus Web.xml.
            return Path.Combine(_settingsDirectory, fileName) + _extension;
        }
        #endregion
    }
}
