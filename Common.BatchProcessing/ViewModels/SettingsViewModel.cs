/*
 * Backs the settings step of a batch flow. It builds child view models for resize, HDR, sharpen,
 * presets, export and naming, fills them from the BatchData settings held by a SettingsModel, and
 * lists saved settings presets. Applying web, mail, last-used or a saved preset changes the
 * model's settings first, then UpdateSettings pushes them into every child, and
 * ResetSettingsSelection clears the preset rows and sets the three source flags. Moving forward
 * checks the export folder, copies the chosen preset into the data, saves the last-used settings
 * and passes the shared BatchData to the NavgateTo callback.
 */
#region

using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Forms;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Models;
using Common.BatchProcessing.ViewModels.Base;
using Common.BatchProcessing.ViewModels.Settings;
using Common.Core.Containers;
using Common.Infrastructure.Logics;
using Common.Localizer;
using Common.Localizer.Helpers;
using Prism.Commands;
using MessageBox = System.Windows.Forms.MessageBox;

#endregion

namespace Common.BatchProcessing.ViewModels
{
    /// <summary>
    /// SettingsViewModel
    /// </summary>
    public class SettingsViewModel : BatchBaseViewModel
    {
        /// <summary>
        /// Bound to the advanced panel and changed only through SetAdvancedVisibilityCommand.
        /// </summary>
        private bool _isAdvancedVisible;
        /// <summary>
        /// These three flags mark which built-in source is active and are written together by
        /// ResetSettingsSelection, except at startup where Init sets only the last-used flag.
        /// </summary>
        private bool _isWebSettingsSelected;
        private bool _isMailSettingsSelected;
        private bool _isLastUsedSettingsSelected;
        /// <summary>
        /// Set to true when a row is added so the view can scroll to it; nothing in this class sets
        /// it back to false.
        /// </summary>
        private bool _isScrollBottom;

        /// <summary>
        /// Owns the BatchData being edited; every child view model is filled from
        /// _model.Data.Settings, and that same data object is what navigation hands on.
        /// </summary>
        private SettingsModel _model;
        private HDRSettingsViewModel _hdrSettingsViewModel;
        private SharpenViewModel _sharpenViewModel;
        private PresetsViewModel _presetsViewModel;
        private ResizeViewModel _resizeViewModel;
        private ExportViewModel _exportViewModel;
        private NamingViewModel _namingViewModel;
        /// <summary>
        /// One entry per saved settings file, plus any unsaved row added by AddSettings whose Exist
        /// flag is still false.
        /// </summary>
        private ObservableCollection<SettingsPresetData> _settings;

        /// <summary>
        /// Each command field stays null until its property is first read, then keeps the one
        /// instance it was given.
        /// </summary>
        private DelegateCommand _applyWebSettingsCommand;
        private DelegateCommand _applyMailSettingsCommand;
        private DelegateCommand _applyLastUsedSettingsCommand;
        private DelegateCommand _navigateToLoadCommand;
        private DelegateCommand _navigateToProcessCommand;
        private DelegateCommand _addSettingsCommand;
        private DelegateCommand<bool?> _setAdvancedVisibilityCommand;
        private DelegateCommand<SettingsPresetData> _deleteSettingsCommand;
        private DelegateCommand<SettingsPresetData> _readSettingsCommand;
        private DelegateCommand<SettingsPresetData> _saveSettingsCommand;
        /// <summary>
        /// Fed by a routed event from the view rather than a preset directly, so its handler has to
        /// find the row from the event source.
        /// </summary>
        private DelegateCommand<RoutedEventArgs> _saveSettingsOnLeaveCommand;

        /// <summary>
        /// SettingsViewModel
        /// </summary>
        /// <param name="data">BatchData</param>
        public SettingsViewModel(BatchData data)
        {
            // Fixed dialog size in the units the base view model uses.
            Width = 700;
            Height = 437;
            IsShowHeader = true;
            // The model must exist before the naming view model, because that child takes the
            // first file name from it.
            _model = new SettingsModel(data);
            _resizeViewModel = new ResizeViewModel();
            _hdrSettingsViewModel = new HDRSettingsViewModel();
            _sharpenViewModel = new SharpenViewModel();
            _presetsViewModel = new PresetsViewModel();
            _exportViewModel = new ExportViewModel();
            _namingViewModel = new NamingViewModel(_model.GetFirstFileName());

            // Children are filled before Init so they show the incoming data's settings rather
            // than their own defaults.
            UpdateSettings(_model.Data.Settings);

            // Init has to run after the model is built because it reads both the last-used flag
            // and the settings files from it.
            Init();
        }

        #region Command

        /// <summary>
        /// NavigateToLoadCommand
        /// </summary>
        public DelegateCommand NavigateToLoadCommand =>
            _navigateToLoadCommand ?? 
            (_navigateToLoadCommand = new DelegateCommand(RaiseNavigateToLoad));

        /// <summary>
        /// NavigateToProcessCommand
        /// </summary>
        public DelegateCommand NavigateToProcessCommand
        {
            get
            {
                // Lazy creation: the first read builds the command and every later read returns
                // the same instance, so bindings share one command.
                return
                    _navigateToProcessCommand ??
                    (_navigateToProcessCommand = new DelegateCommand(RaiseNavigateToProcess));
            }
        }

        /// <summary>
        /// SetAdvancedVisibilityCommand
        /// </summary>
        public DelegateCommand<bool?> SetAdvancedVisibilityCommand
        {
            get
            {
                return
                    _setAdvancedVisibilityCommand ??
                    (_setAdvancedVisibilityCommand = new DelegateCommand<bool?>(
                        v =>
                        {
                            // A null parameter, such as an indeterminate checkbox, counts as false
                            // and hides the advanced panel.
                            IsAdvancedVisible = v.GetValueOrDefault();
                        }));
            }
        }

        /// <summary>
        /// ApplyWebSettingsCommand
        /// </summary>
        public DelegateCommand ApplyWebSettingsCommand
        {
            get
            {
                return
                    _applyWebSettingsCommand ??
                    (_applyWebSettingsCommand = new DelegateCommand(ApplyWebSettings));
            }
        }

        /// <summary>
        /// ApplyMailSettingsCommand
        /// </summary>
        public DelegateCommand ApplyMailSettingsCommand
        {
            get
            {
                return
                    _applyMailSettingsCommand ??
                    (_applyMailSettingsCommand = new DelegateCommand(ApplyMailSettings));
            }
        }

        /// <summary>
        /// ApplyLastUsedSettingsCommand
        /// </summary>
        public DelegateCommand ApplyLastUsedSettingsCommand
        {
            get
            {
                return
                    _applyLastUsedSettingsCommand ??
                    (_applyLastUsedSettingsCommand = new DelegateCommand(ApplyLastUsedSettings));
            }
        }

        /// <summary>
        /// AddSettingsCommand
        /// </summary>
        public DelegateCommand AddSettingsCommand
        {
            get
            {
                return
                    _addSettingsCommand ??
                    (_addSettingsCommand = new DelegateCommand(AddSettings));
            }
        }

        /// <summary>
        /// DeleteSettingsCommand
        /// </summary>
        public DelegateCommand<SettingsPresetData> DeleteSettingsCommand
        {
            get
            {
                return
                    _deleteSettingsCommand ??
                    (_deleteSettingsCommand = new DelegateCommand<SettingsPresetData>(DeleteSettings));
            }
        }

        /// <summary>
        /// ReadSettingsCommand
        /// </summary>
        public DelegateCommand<SettingsPresetData> ReadSettingsCommand
        {
            get
            {
                return
                    _readSettingsCommand ??
                    (_readSettingsCommand = new DelegateCommand<SettingsPresetData>(ReadSettings));
            }
        }

        /// <summary>
        /// SaveSettingsCommand
        /// </summary>
        public DelegateCommand<SettingsPresetData> SaveSettingsCommand
        {
            get
            {
                return
                    _saveSettingsCommand ??
                    (_saveSettingsCommand = new DelegateCommand<SettingsPresetData>(SaveSettings));
            }
        }

        /// <summary>
        /// SaveSettingsOnLeaveCommand
        /// </summary>
        public DelegateCommand<RoutedEventArgs> SaveSettingsOnLeaveCommand
        {
            get
            {
                // The RoutedEventArgs overload of SaveSettings is chosen here; it saves only rows
                // that are not yet stored.
                return
                    _saveSettingsOnLeaveCommand ??
                    (_saveSettingsOnLeaveCommand = new DelegateCommand<RoutedEventArgs>(SaveSettings));
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// IsAdvancedVisible
        /// </summary>
        public bool IsAdvancedVisible
        {
            set
            {
                _isAdvancedVisible = value;
                RaisePropertyChanged(() => IsAdvancedVisible);
            }

            get { return _isAdvancedVisible; }
        }

        /// <summary>
        /// IsLastUsedAvaliable
        /// </summary>
        public bool IsLastUsedAvaliable
        {
            set
            {
                // No local field backs this property; the value lives on the model so the model
                // can report whether last-used settings can be applied.
                _model.IsLastUsedAvaliable = value;
                RaisePropertyChanged(() => IsLastUsedAvaliable);
            }

            get { return _model.IsLastUsedAvaliable; }
        }

        /// <summary>
        /// IsLastUsedSettingsSelected
        /// </summary>
        public bool IsLastUsedSettingsSelected
        {
            set
            {
                _isLastUsedSettingsSelected = value;
                RaisePropertyChanged(() => IsLastUsedSettingsSelected);
            }

            get { return _isLastUsedSettingsSelected; }
        }

        /// <summary>
        /// IsMailSettingsSelected
        /// </summary>
        public bool IsMailSettingsSelected
        {
            set
            {
                _isMailSettingsSelected = value;
                RaisePropertyChanged(() => IsMailSettingsSelected);
            }

            get { return _isMailSettingsSelected; }
        }

        /// <summary>
        /// IsWebSettingsSelected
        /// </summary>
        public bool IsWebSettingsSelected
        {
            set
            {
                _isWebSettingsSelected = value;
                RaisePropertyChanged(() => IsWebSettingsSelected);
            }

            get { return _isWebSettingsSelected; }
        }


        /// <summary>
        /// Settings
        /// </summary>
        public ObservableCollection<SettingsPresetData> Settings
        {
            set
            {
                // Init replaces the whole collection, so the setter raises the change to rebind
                // the list; items added later notify through the collection itself.
                _settings = value;
                RaisePropertyChanged(() => Settings);
            }
            get { return _settings; }
        }


        /// <summary>
        /// IsScrollBottom
        /// </summary>
        public bool IsScrollBottom
        {
            set
            {
                // The view is expected to act on the rising edge; because the flag stays true, a
                // later add sets true again over true.
                _isScrollBottom = value;
                RaisePropertyChanged(() => IsScrollBottom);
            }

            get
            {
                return _isScrollBottom;
            }
        }


        /// <summary>
        /// Sharpen
        /// </summary>
        public SharpenViewModel SharpenViewModel => _sharpenViewModel;

        /// <summary>
        /// HDR
        /// </summary>
        public HDRSettingsViewModel HDRSettingsViewModel => _hdrSettingsViewModel;

        /// <summary>
        /// Presets
        /// </summary>
        public PresetsViewModel PresetsViewModel => _presetsViewModel;

        /// <summary>
        /// Export
        /// </summary>
        public ExportViewModel ExportViewModel => _exportViewModel;

        /// <summary>
        /// Resize
        /// </summary>
        public ResizeViewModel ResizeViewModel => _resizeViewModel;

        /// <summary>
        /// Naming
        /// </summary>
        public NamingViewModel NamingViewModel => _namingViewModel;

        /// <summary>
        /// RawDevelop check result
        /// </summary>
        public override bool IsRawDevelopApply => AppStorages.AppSettings.IsRawDevelopApplyInLoadImage;

        /// <summary>
        /// Pushes each section of the given settings into its matching child; every caller runs it
        /// after a model call has changed _model.Data.Settings.
        /// </summary>
        private void UpdateSettings(BatchSettings settings)
        {
            _resizeViewModel.Init(settings.ResizeSettings);

            _hdrSettingsViewModel.Init(settings.HDRSettings);

            _sharpenViewModel.Init(settings.SharpenSettings);

            _presetsViewModel.Init(settings.PresetsSettings);

            _exportViewModel.Init(settings.ExportSettings);

            _namingViewModel.Init(settings.NamingSettings);
        }

        #endregion


        private void Init()
        {
            // Last-used starts selected exactly when the model reports it is available, so a first
            // run with no last-used settings shows nothing selected.
            IsLastUsedSettingsSelected = IsLastUsedAvaliable;

            // A fresh collection is made even when there are no files, so later code can add,
            // remove and loop over it without null checks.
            Settings = new ObservableCollection<SettingsPresetData>();

            var files = _model.GetSettingsFiles();

            // A null result from the model leaves the list empty instead of failing.
            if (files != null)
            {
                Settings.AddRange(files);
            }
        }

        #region Private methods

        private void RaiseNavigateToLoad()
        {
            // With no handler attached to NavgateTo, the command does nothing.
            NavgateTo?.Invoke(BatchNavigationEnum.Load, _model.Data);
        }

        private void RaiseNavigateToProcess()
        {
            // The directory step runs before the empty-path check below, so it runs even when the
            // path is empty.
            _model.CheckAndCreateDirectory();

            // With no output folder chosen, an error box is shown and navigation stops; nothing
            // after this point runs, so last-used settings are not saved.
            if (string.IsNullOrEmpty(_model.Data.Settings.NamingSettings.ExportDirectory))
            {
                MessageBox.Show(
                    TranslatorExtension.Translate("You should choose output folder path"), 
                    ApplicationHelper.Instance.AppName, 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
                return;
            }

            // The presets child writes its pending values back first, so SelectedPreset and
            // PresetAmount read below are current.
            _presetsViewModel.UpdateSettings();

            _model.Data.Preset = _presetsViewModel.SelectedPreset;
            if (_model.Data.Preset != null)
            {
                // The amount is shown as a percentage and stored as a fraction, so 75 becomes
                // 0.75; with no preset selected nothing is scaled.
                _model.Data.Preset.Amount = _presetsViewModel.PresetAmount * 0.01d;
            }

            // Saved only on a successful step forward, and that is what ApplyLastUsedSettings
            // later restores.
            _model.SaveLastUsedSettings();

            NavgateTo?.Invoke(BatchNavigationEnum.Processing, _model.Data);
        }

        private void ApplyWebSettings()
        {
            // The model swaps in the web settings, then the flags mark web as the source and the
            // children are refilled.
            _model.SetWebSettings();

            ResetSettingsSelection(false, false, true);

            UpdateSettings(_model.Data.Settings);
        }


        private void ApplyMailSettings()
        {
            // The selection flags are set before the model call here, while the web and last-used
            // paths set them after.
            ResetSettingsSelection(false, true, false);

            _model.SetMailSettings();

            UpdateSettings(_model.Data.Settings);
        }

        /// <summary>
        /// Restores the settings saved by the last successful step into processing.
        /// </summary>
        private void ApplyLastUsedSettings()
        {
            _model.SetLastUsedSettings();

            ResetSettingsSelection(true, false, false);

            UpdateSettings(_model.Data.Settings);
        }

        /// <summary>
        /// Adds a blank, unsaved row for the user to name; it is stored when focus leaves the row
        /// or the save command runs, and dropped if the name is still empty.
        /// </summary>
        private void AddSettings()
        {
            Settings.Add(new SettingsPresetData { Name = string.Empty, Exist = false });

            IsScrollBottom = true;
        }

        /// <summary>
        /// A row left without a name is treated as abandoned and removed instead of saved.
        /// </summary>
        private void SaveSettings(SettingsPresetData data)
        {
            if (string.IsNullOrEmpty(data.Name))
            {
                Settings.Remove(data);

                return;
            }

            // Pending preset values are flushed into the settings before they are written, so the
            // file holds what the presets panel shows.
            _presetsViewModel.UpdateSettings();

            // On success all rows and source flags are cleared and only this row is marked stored
            // and selected; on failure the row stays unsaved and an error box is shown.
            if (_model.SaveSettings(data.Name))
            {
                ResetSettingsSelection(false, false, false);

                data.Exist = true;
                data.Selected = true;
            }
            else
            {
                MessageBox.Show(TranslatorExtension.Translate("Error occurred during settings saving"));
            }
        }

        private void SaveSettings(RoutedEventArgs args)
        {
            // The event may come from an element that is not a FrameworkElement or whose
            // DataContext is not a preset row; both cases are ignored.
            var element = args.OriginalSource as FrameworkElement;
            if (element == null)
            {
                return;
            }

            var data = element.DataContext as SettingsPresetData;
            if (data == null)
            {
                return;
            }

            // Rows already stored are not written again when focus leaves, so only a newly added
            // row is saved by this path.
            if (data.Exist)
            {
                return;
            }

            SaveSettings(data);
        }

        private void ReadSettings(SettingsPresetData data)
        {
            // A row that cannot be read is removed after the error box, so the list drops entries
            // whose settings cannot be loaded.
            if (!_model.ReadSettings(data.Name, false))
            {
                MessageBox.Show(TranslatorExtension.Translate("Error occurred during settings reading"));
                Settings.Remove(data);

                return;
            }

            // The children are refilled only after a successful read, so a failed read leaves the
            // current values in place.
            UpdateSettings(_model.Data.Settings);

            // Clearing every row and flag first leaves this row as the only thing marked selected.
            ResetSettingsSelection(false, false, false);
            data.Selected = true;
        }

        private void ResetSettingsSelection(bool lastUsed, bool eMail, bool web)
        {
            // Relies on Init having created Settings; every row is unselected before the flags are
            // set.
            foreach (var d in Settings)
            {
                d.Selected = false;
            }

            IsLastUsedSettingsSelected = lastUsed;
            IsMailSettingsSelected = eMail;
            IsWebSettingsSelected = web;
        }

        /// <summary>
        /// The model's delete result is not checked, so the row leaves the list whether or not the
        /// file was removed.
        /// </summary>
        private void DeleteSettings(SettingsPresetData data)
        {
            _model.DeleteSettings(data.Name);

            Settings.Remove(data);
        }

        #endregion

        /// <summary>
        /// Navigate to page action
        /// </summary>
        /// <param name="data">Common instance for transmit data</param>
        public override void OnNavigateTo(BatchData data)
        {
            // Replaces the data the model holds, so later applies, saves and navigation use the
            // data passed in by the previous step.
            _model.Data = data;
            // Tells the HDR child whether the incoming images are bracketed.
            _hdrSettingsViewModel.IsBracketedData = data.BracketSettings.IsBracketed;
        }

        /// <summary>
        /// OnClose
        /// </summary>
        public override void OnClose()
        {
        }
    }
}
