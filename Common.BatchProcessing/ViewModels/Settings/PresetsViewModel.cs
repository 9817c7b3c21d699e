using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Common.MVVM;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Models.Settings;
using Common.Core.DataModels;
using Common.Infrastructure;
using Common.Core.Interfaces.Filters;
using System.Linq;

namespace Common.BatchProcessing.ViewModels.Settings
{
    /// <summary>
    /// View model for Settings view hich holds logic for presets settings
    /// </summary>
    public class PresetsViewModel : ObservableItem
    {
        private PresetsModel _model;
        private PresetsSettings _settings;
        private bool _isPresetVisible;
        private int _amount;
        private ObservableCollection<GroupPreset> _presetGroups;
        private GroupPreset _selectedPresetGroup;

        private ObservableCollection<IFiltersGroupDTO> _presets;
        private IFiltersGroupDTO _preset;

        /// <summary>
        /// Initializes a new instance of the <see cref="PresetsViewModel"/> class.
        /// </summary>
        public PresetsViewModel()
        {
            _model = new PresetsModel();
            Init();
        }

        /// <summary>
        /// Gets or sets the preset groups.
        /// </summary>
        public ObservableCollection<GroupPreset> PresetGroups
        {
            get { return _presetGroups; }
            set
            {
                _presetGroups = value;
                RaisePropertyChanged(() => PresetGroups);
            }
        }

        /// <summary>
        /// Gets or sets the selected preset group.
        /// </summary>
        public GroupPreset SelectedPresetGroup
        {
            get { return _selectedPresetGroup; }
            set
            {
                _selectedPresetGroup = value;
                // The setter does no null check; a null group, such as from an empty group list or
                // an unmatched GroupID, is handled like group Id 0 by the handler.
                SelectedPresetGroupCanged();
            }
        }

        /// <summary>
        /// Gets or sets the available presets.
        /// </summary>
        public ObservableCollection<IFiltersGroupDTO> Presets
        {
            get { return _presets; }
            set
            {
                _presets = value;
                RaisePropertyChanged(() => Presets);
            }
        }

        /// <summary>
        /// Gets or sets the selected preset.
        /// </summary>
        public IFiltersGroupDTO SelectedPreset
        {
            get { return _preset; }
            set
            {
                _preset = value;
                RaisePropertyChanged(() => SelectedPreset);
            }
        }

        /// <summary>
        /// Gets or sets the preset amount.
        /// </summary>
        public int PresetAmount
        {
            get { return _amount; }
            set
            {
                _amount = value;
                RaisePropertyChanged(() => PresetAmount);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the presets are visible.
        /// </summary>
        public bool IsPresetVisible
        {
            get { return _isPresetVisible; }
            set
            {
                _isPresetVisible = value; 
                RaisePropertyChanged(() => IsPresetVisible);
            }
        }

        /// <summary>
        /// Updates the values based on given presets settings
        /// </summary>
        /// <param name="settings">The settings.</param>
        public PresetsViewModel Init(PresetsSettings settings)
        {
            _settings = settings;
            // Loaded before the group because selecting a group refills and resets the selected
            // preset.
            PresetAmount = _settings.Amount;
            // Falls back to null when no group has the stored GroupID, and the group handler then
            // treats it as no preset.
            SelectedPresetGroup = PresetGroups.FirstOrDefault(g => g.Id == _settings.GroupID);
            // Must run after the group is set so the stored Uuid is looked up in that group's
            // freshly loaded presets.
            SetFirstPreset();
            return this;
        }

        private void Init()
        {         
            PresetGroups = new ObservableCollection<GroupPreset>(_model.GetPresetGroups());
            SelectedPresetGroup = PresetGroups.FirstOrDefault();
            // Default strength before any saved settings are loaded; Init(PresetsSettings)
            // overwrites it.
            PresetAmount = 100;
        }

        private void SelectedPresetGroupCanged()
        {
            // Group Id 0 means no preset: the selection is cleared and the preset picker hidden,
            // but the old Presets list is left in place.
            if (_selectedPresetGroup == null || _selectedPresetGroup.Id == 0)
            {
                SelectedPreset = null;
                IsPresetVisible = false;
            }
            else
            {
                var presets = _model.GetPresetsGroup(_selectedPresetGroup.Id);
                Presets = new ObservableCollection<IFiltersGroupDTO>(presets);
                // Defaults to the first preset of the group; SetFirstPreset may later replace it
                // with the stored one.
                SelectedPreset = Presets.FirstOrDefault();
                IsPresetVisible = true;
            }

            RaisePropertyChanged(() => SelectedPresetGroup);
        }

        /// <summary>
        /// Applies settings from view to preset settings data
        /// </summary>
        public void UpdateSettings()
        {
            // Nothing is written before Init(PresetsSettings) has supplied a settings object.
            if (_settings == null)
            {
                return;
            }

            _settings.GroupID = _selectedPresetGroup?.Id ?? 0;

            // With no preset selected the previously stored Uuid is kept, not cleared, so the
            // group Id and Uuid can disagree.
            if (_preset != null)
            {
                _settings.Uuid = _preset.Uuid;
            }

            _settings.Amount = _amount;           
        }

        private void SetFirstPreset()
        {
            // When the stored Uuid is absent from the list the selection becomes null, not the
            // first preset.
            if (_presets != null && _presets.Any() && !string.IsNullOrEmpty(_settings.Uuid))
            {
                SelectedPreset = Presets.FirstOrDefault(p => p.Uuid == _settings.Uuid);
            }
        }
    }
}
