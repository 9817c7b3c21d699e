using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq.Expressions;
using Common.MVVM;
using Common.BatchProcessing.Models.Settings;
using Common.Infrastructure.Enums;
using Common.Core.DataModels;
using Common.Core.Containers;
using Common.Localizer.Helpers;


namespace Common.BatchProcessing.ViewModels.Settings
{
    /// <summary>
    /// View model for Settings view which hold logic for batch HDR settings
    /// </summary>
    public class HDRSettingsViewModel: ObservableItem
    {
        private HDRSettingsModel _model;    
        private BatchHDRSettings _settings;
        private ObservableCollection<KeyValuePair<EVReference, string>> _ghostReductionReferences;
        private ObservableCollection<KeyValuePair<GhostReductionAmount, string>> _ghostReductionAmounts;

        /// <summary>
        /// Initializes a new instance of the <see cref="HDRSettingsViewModel"/> class.
        /// </summary>
        public HDRSettingsViewModel()
        {
            // The model must exist before Init() runs, since Init() reads the option lists from
            // it.
            _model = new HDRSettingsModel();
            // _settings stays null until Init(BatchHDRSettings) is called, so every
            // settings-backed property throws before then.
            Init();
        }

        /// <summary>
        /// Determines if given files are bracketed
        /// </summary>
        public bool IsBracketedData
        {
            // Reads and writes go straight to the shared BatchHDRSettings object, so changes here
            // reach whoever holds that object without a separate save step.
            get { return _settings.IsBracketed; }
            set
            {
                _settings.IsBracketed = value;
                RaisePropertyChanged(() => IsBracketedData);
                RaisePropertyChanged(() => IsGhostReductionSettingsEnabled);
            }
        }

        /// <summary>
        /// Gets or sets the ghost reductions.
        /// </summary>
        public ObservableCollection<KeyValuePair<EVReference, string>> GhostReductionReferences
        {
            get { return _ghostReductionReferences; }
            set
            {
                _ghostReductionReferences = value;
                RaisePropertyChanged(() => GhostReductionReferences);
            }
        }

        /// <summary>
        /// Gets or sets the selected EV reference.
        /// </summary>
        /// <value>
        /// The selected EV reference.
        /// </value>
        public EVReference SelectedEVReference
        {
            get { return _settings.EVReference; }
            set
            {
                _settings.EVReference = value;
                RaisePropertyChanged(() => SelectedEVReference);
            }
        }

        /// <summary>
        /// Gets or sets the ghost reduction amounts.
        /// </summary>
        public ObservableCollection<KeyValuePair<GhostReductionAmount, string>> GhostReductionAmounts
        {
            get { return _ghostReductionAmounts; }
            set
            {
                _ghostReductionAmounts = value;
                RaisePropertyChanged(() => GhostReductionAmounts);
            }
        }

        /// <summary>
        /// Gets or sets the selected ghost reduction amount.
        /// </summary>
        /// <value>
        /// The selected ghost reduction amount.
        /// </value>
        public GhostReductionAmount SelectedAmount
        {
            get { return _settings.Amount; }
            set
            {
                _settings.Amount = value;
                RaisePropertyChanged(() => SelectedAmount);
            }
        }

        /// <summary>
        /// Gets or sets the alignment.
        /// </summary>
        public bool UseAlingment
        {
            get { return _settings.IsAlignment; }
            set
            {
                _settings.IsAlignment = value;
                RaisePropertyChanged(() => UseAlingment);
            }
        }

        /// <summary>
        /// Gets or sets the chromatic aberration removal.
        /// </summary>
        public bool UseChromaticAberrationRemoval
        {
            get { return _settings.IsChromaticAberrationRemoval; }
            set
            {
                _settings.IsChromaticAberrationRemoval = value;
                RaisePropertyChanged(() => UseChromaticAberrationRemoval);
            }
        }

        /// <summary>
        /// Gets or sets the ghost reduction.
        /// </summary>
        public bool UseGhostReduction
        {
            get { return _settings.IsGhostReduction; }
            set
            {
                _settings.IsGhostReduction = value;
                RaisePropertyChanged(() => UseGhostReduction);
                // IsGhostReductionSettingsEnabled is computed from this flag, so it has no setter
                // of its own and must be announced here or the dependent controls keep a stale
                // enabled state.
                RaisePropertyChanged(() => IsGhostReductionSettingsEnabled);
            }
        }

        /// <summary>
        /// Gets or sets the denoise.
        /// </summary>
        public bool UseDenoise
        {
            get { return _settings.IsDenoiseEnabled; }
            set
            {
                _settings.IsDenoiseEnabled = value;
                RaisePropertyChanged(() => UseDenoise);
            }
        }

        /// <summary>
        /// Determines whether selected ghost reduction settings are enabled.
        /// </summary>
        public bool IsGhostReductionSettingsEnabled
        {
            // The ghost reduction reference and amount only apply when the files are bracketed and
            // ghost reduction is switched on.
            get { return IsBracketedData && UseGhostReduction; }
        }

        /// <summary>
        /// Determines whether raw develop is enabled in main settings
        /// </summary>
        public bool IsRawDevelopApply
        {
            // Read straight from the app-wide settings on each access; nothing raises a change for
            // it, so the view only sees a new value when it reads the property again.
            get { return AppStorages.AppSettings.IsRawDevelopApplyInLoadImage; }
        }

        /// <summary>
        /// Gets the settings data.
        /// </summary>
        public BatchHDRSettings GetSettingsData()
        {
            return _settings;
        }

        /// <summary>
        /// Updates values based on given settings
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        public HDRSettingsViewModel Init(BatchHDRSettings settings)
        {
            // Replaces the settings object outright, so later edits land on the passed instance,
            // not on the one used before.
            _settings = settings;

            // Non-bracketed input cannot be aligned or deghosted, so both flags are forced off and
            // written into the settings; the setters raise their own notifications.
            if (!_settings.IsBracketed)
            {
                UseAlingment = false;
                UseGhostReduction = false;
            }
            else
            {
                // With bracketed input the stored flags are kept as they are and only re-announced
                // so the view picks up the new object.
                RaisePropertyChanged(() => UseAlingment);
                RaisePropertyChanged(() => UseGhostReduction);
                RaisePropertyChanged(() => IsGhostReductionSettingsEnabled);
            }

            // All other properties now read from a different object, so each is re-announced for
            // the bindings to refresh.
            RaisePropertyChanged(() => IsBracketedData);
            RaisePropertyChanged(() => SelectedEVReference);
            RaisePropertyChanged(() => SelectedAmount);
            RaisePropertyChanged(() => UseChromaticAberrationRemoval);
            RaisePropertyChanged(() => UseDenoise);
            return this;
        }

        private void Init()
        {
            // The option lists are filled once at construction and do not depend on which settings
            // object is loaded later.
            GhostReductionAmounts = _model.GetGhostReductionAmounts();
            GhostReductionReferences = _model.GetGhostReductionReferences();
        }
    }
}
