/*
 * Provides one process-wide settings object whose properties read from a SettingsLoader. The first
 * access to Instance builds it, which loads the stored values and saves them when loading reports
 * failure.
 */
namespace Aurora.Core.Models.Settings {
    #region using directives



    #endregion

    public class ApplicationSettings {
        private ApplicationSettings() {
            Init();
        }

        public static ApplicationSettings Instance {
            get {
                if (_instance == null) {
                    lock (syncRoot) {
                        // This second check, inside the lock, stops a thread that waited on the
                        // lock from building another instance. The outer check lets later calls
                        // skip the lock.
                        if (_instance == null) {
                            _instance = new ApplicationSettings();
                        }
                    }
                }

                return _instance;
            }
        }

        private void Init() {
            _settings = new SettingsLoader();
            // When Load returns false, the loader's current values are saved right away.
            if (!_settings.Load()) {
                _settings.Save();
            }
        }

		#region ассоциация

		public bool IsToneMappingEnabled {
            get => _settings.IsToneMappingEnabled;
            set {
                _settings.IsToneMappingEnabled = value;
                // Each change is saved as soon as it is set.
                _settings.Save();
            }
        }

        public bool IsAlignmentEnabled {
            get => _settings.IsAlignmentEnabled;
            set {
            }
        }

        public bool IsColorDenoiseEnabled {
            get => _settings.IsColorDenoiseEnabled;
            set {
            }
        }

        #endregion

        #region Private Fields

        private SettingsLoader _settings;

        private static object syncRoot = new object();
        private static ApplicationSettings _instance;

        #endregion
    }
}
