/*
 * Process-wide settings facade around a single LoaderSettings. The private constructor takes the
 * Prism event aggregator and calls Init. Init loads the file or writes defaults, rebuilds the
 * background brush from its stored hex string and works out whether this is the first run after an
 * update. Every setter and mutator changes the LoaderSettings and calls Save straight away, so
 * each change rewrites the whole file. Changing the background colour also publishes
 * BackgroundColorChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Common.Core.Models.Settings;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Prism.Events;
using System.Windows.Media;

namespace Common.Infrastructure.Settings
{
    public class CommonSettings
    {
        private readonly IEventAggregator _eventAggregator;
        private static CommonSettings _instance;
        private static object syncRoot = new Object();
        private SolidColorBrush _selectBackground;
        private bool _isFirstRunAfterUpdate;
        private LoaderSettings _settings;

        /// <summary>
        /// Double-checked lock: the first access builds the instance and reads the settings file
        /// from disk.
        /// </summary>
        public static CommonSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new CommonSettings();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Ignores null and ignores a colour equal to the current one, compared by ARGB string, so
        /// neither saves nor publishes anything. Otherwise it stores the brush, persists its hex
        /// and then publishes the event.
        /// </summary>
        public void SelectBackgroundColor(SolidColorBrush color)
        {
            if (color == null)
            {
                return;
            }
            if (_selectBackground != null)
            {
                if (_selectBackground.Color.ToString() == color.Color.ToString())
                {
                    return;
                }
            }
            _selectBackground = color;
            _settings.BackgroundColorHEX = _selectBackground.Color.ToString();
            _settings.Save();
            _eventAggregator.GetEvent<BackgroundColorChangedEvent>().Publish(color);
        }

        public int RecentFiltersMaxCount
        {
            get { return LoaderSettings.RecentFiltersBufferCapacity; }
        }

        /// <summary>
        /// Returns the live stored list, so callers see later additions and removals.
        /// </summary>
        public IEnumerable<string> GetFavoritePresets() => _settings.FavoritePresets;

        /// <summary>
        /// Does not filter duplicates; adding the same uuid twice stores it twice.
        /// </summary>
        public void AddFavoritePreset(string uuid)
        {
            _settings.FavoritePresets.Add(uuid);
            _settings.Save();
        }

        /// <summary>
        /// List.Remove removes only the first matching entry.
        /// </summary>
        public void DeleteFavoritePreset(string uuid)
        {
            _settings.FavoritePresets.Remove(uuid);
            _settings.Save();
        }

        public IEnumerable<string> GetRecentLutFiles() => _settings.RecentLutFiles;

        /// <summary>
        /// Keeps at most five files, newest first. With [a,b,c,d,e], adding f gives [f,a,b,c,d,e],
        /// which is trimmed to [f,a,b,c,d]; adding c instead moves it to the front: [c,a,b,d,e].
        /// </summary>
        public void AddRecentLutFiles(string pathToFile)
        {
            if (_settings.RecentLutFiles.Contains(pathToFile))
            {
                _settings.RecentLutFiles.Remove(pathToFile);
            }

            _settings.RecentLutFiles.Insert(0, pathToFile);

            if (_settings.RecentLutFiles.Count > 5)
            {
                _settings.RecentLutFiles.RemoveRange(5, _settings.RecentLutFiles.Count - 5);
            }

            _settings.Save();
        }

        public IEnumerable<string> GetRecentFilterIdentifiers() => _settings.RecentFilterIdentifiers;

        /// <summary>
        /// Any bounding or duplicate handling is left to LimitedUniqueList; this method only
        /// inserts at the front and saves.
        /// </summary>
        public void AddRecentFilterIdentifiers(string filterIdentifier)
        {
            _settings.RecentFilterIdentifiers.Insert(0, filterIdentifier);
            _settings.Save();
        }

        /// <summary>
        /// Null when Init could not build a brush from the stored hex.
        /// </summary>
        public SolidColorBrush GetSelectedBackgroundColor()
        {
            return _selectBackground;
        }

        public bool OnContinueTrialShowed
        {
            get
            {
                return _settings.OnContinueTrialShowed;
            }
            set
            {
                _settings.OnContinueTrialShowed = value;
                _settings.Save();
            }
        }

        public bool TutorialShowed
        {
            get
            {
                return _settings.TutorialShowed;
            }
            set
            {
                _settings.TutorialShowed = value;
                _settings.Save();
            }
        }

        public VisibilitySettings VisibilitySettings
        {
            get
            {
                return _settings.VisibilitySettings;
            }
        }

        public ExportParameters ExportParameters
        {
            get
            {
                return _settings.ExportParameters;
            }
        }

        /// <summary>
        /// Stores the caller's object itself, so later changes the caller makes to it show up in
        /// the settings and are written by the next Save.
        /// </summary>
        public void SaveExportParameters(ExportParameters exportParameters)
        {
            _settings.ExportParameters = exportParameters;
            _settings.ExportParameters.ExportFilePath = exportParameters.ExportFilePath;
            _settings.Save();
        }

        public string PhotoshopPath
        {
            get
            {
                return _settings.PhotoshopPath;
            }
            set
            {
                _settings.PhotoshopPath = value;
                _settings.Save();
            }
        }

        public string LightroomPath
        {
            get
            {
                return _settings.LightroomPath;
            }
            set
            {
                _settings.LightroomPath = value;
                _settings.Save();
            }
        }

        /// <summary>
        /// Computed once in Init; calling SetLastRunnedAppVersion later does not change it.
        /// </summary>
        public bool IsFirstRunAfterUpdate
        {
            get
            {
                return _isFirstRunAfterUpdate;
            }
        }

        public string DefaultWorkspaceId
        {
            get
            {
                return _settings.DefaultWorkspaceId;
            }
            set
            {
                _settings.DefaultWorkspaceId = value;
                _settings.Save();
            }
        }

        public string WindowPlacementXmlBase64
        {
            get
            {
                return _settings.WindowPlacementXmlBase64;
            }
            set
            {
                _settings.WindowPlacementXmlBase64 = value;
                _settings.Save();
            }
        }

        public string LastCatalogPath
        {
            get
            {
                return _settings.CatalogPath;
            }
            set
            {
                _settings.CatalogPath = value;
                _settings.Save();
            }
        }

        /// <summary>
        /// Records the running entry-assembly version, so the next start compares against it.
        /// </summary>
        public void SetLastRunnedAppVersion()
        {
            _settings.LastRunnedAppVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            _settings.Save();
        }

        /// <summary>
        /// Reachable only through Instance; the event container must already exist.
        /// </summary>
        private CommonSettings()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        //call in constructor
        private void Init()
        {
            // Starts from defaults; if Load fails, Save writes those defaults and replaces a
            // missing or unreadable file.
            _settings = new LoaderSettings();
            if (!_settings.Load())
            {
                _settings.Save();
            }

            var backgroundColor = ColorConverter.ConvertFromString(_settings.BackgroundColorHEX);
            // When the conversion yields null, _selectBackground stays null.
            if (backgroundColor != null)
            {
                _selectBackground = new SolidColorBrush((Color)backgroundColor);
            }

            Version lastRunnedVersion = new Version();
            _isFirstRunAfterUpdate = string.IsNullOrEmpty(_settings.LastRunnedAppVersion) ||
                                     !Version.TryParse(_settings.LastRunnedAppVersion, out lastRunnedVersion) ||
                                     lastRunnedVersion.CompareTo(Assembly.GetEntryAssembly().GetName().Version) < 0;
        }
    }
}
