/*
 * Connects a filter model that has named presets to its panel. Preset names and the current name
 * are read from the model on every get. The apply command hands the chosen id to the model, and
 * the model's name-changed event becomes a CurrentPresetName change so the view re-reads it. Every
 * member dereferences the model passed to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Aurora.Filters.Models;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace Aurora.Filters.ViewModels
{
    /// <summary>
    /// Base of the panels whose filter has named presets: it lists the preset names, shows the
    /// one the current values match and applies a chosen one.
    /// </summary>
    public class BaseFilterPresetViewModel : BaseFilterViewModel
    {
        protected FilterPresetModel _filterPresetModel;

        private DelegateCommand<string> _applyPresetCommand;

        public BaseFilterPresetViewModel(FilterPresetModel model)
        {
            _filterPresetModel = model;
            _filterPresetModel.CurrentPresetNameChanged += OnCurrentPresetNameChanged;
        }

        public List<string> PresetNames
        {
            // A new list is built on each read, so a list already handed out does not follow later
            // changes to the presets.
            get { return _filterPresetModel.Presets.Keys.ToList(); }
        }

        public string CurrentPresetName
        {
            get { return _filterPresetModel.CurrentPresetName; }
        }

        public DelegateCommand<string> ApplyPresetCommand
        {
            get { return _applyPresetCommand ?? (_applyPresetCommand = new DelegateCommand<string>(ApplyPresetCommandExecute)); }
        }

        public override FilterModel GetModel()
        {
            return _filterPresetModel;
        }

        private void ApplyPresetCommandExecute(string presetId)
        {
            // The id is also translated to serve as the display name; a null id passes null for
            // both arguments.
            _filterPresetModel.ApplyPreset(presetId, presetId?.Translate());
        }

        private void OnCurrentPresetNameChanged()
        {
            RaisePropertyChanged(() => CurrentPresetName);
        }
    }
}
