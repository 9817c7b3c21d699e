/*
 * Adds named presets to a filter. A preset maps parameter names to optional values, and
 * CurrentPresetName names the preset that the current effect values match. Presets come from the
 * group's expanded data under the key Presets. The effects they mention are collected once, and
 * each one's ValueChanged re-runs the match. ApplyPreset sends only the effects whose value
 * differs from the preset to the current document's filters service, as one grouped change.
 * Subclasses supply the group name and the name of the preset that stands for all defaults; the
 * base returns empty strings for both.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Aurora.Core.Documents;

namespace Aurora.Filters.Models
{
    public class FilterPresetModel : FilterModel
    {
        private List<EffectModel> _presetEffects;
        /// <summary>
        /// Doubles closer than this count as equal, so values that went through conversions still
        /// match a preset.
        /// </summary>
        private double TOLERANCE = 1e-10;

        protected IImageDocument _document;

        public Dictionary<string, Dictionary<string, double?>> Presets { get; protected set; }
        public string CurrentPresetName { get; private set; }

        public event Action CurrentPresetNameChanged;

        public event EventHandler FilterResetted;

        public FilterPresetModel(FiltersGroupModel filtersGroup, IFilterDTO filter) : base(filtersGroup, filter)
        {
            // Read once at construction; a later change of the current document is not followed.
            _document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            // Runs after the base constructor, so Effects is already filled for GetEffect.
            InitPresets();
        }

        internal override void Reset()
        {
            base.Reset();
            // Fires after the base reset has raised FilterReset, with a new object as sender.
            FilterResetted?.Invoke(new object(), new EventArgs());
        }

        internal virtual void ApplyPreset(string presetId, string presetName)
        {
            // A null or unknown id does nothing. The defaults preset id must still be a key in
            // Presets, but its stored values are then replaced by each preset effect's Default.
            if (presetId != null && this.Presets.ContainsKey(presetId))
            {
                Dictionary<string, double?> preset = (presetId == GetDefaultValuesPresetName()) ? GetDefaultValuesPreset() : this.Presets[presetId];
                List<Tuple<IEffectDTO, double>> toChange = new List<Tuple<IEffectDTO, double>>();

                // A null entry means the effect is left as is. Example: with preset {A: 10, B:
                // null} and A at 5, only (A, 10) is sent; with A already at 10, the list is empty
                // and is still sent.
                foreach (var effectChange in preset.Where(ec => ec.Value.HasValue))
                {
                    var effectDTO = GetEffectDTO(effectChange.Key);
                    if (effectDTO != null &&
                        effectChange.Value.HasValue &&
                        !IsEqual(effectDTO.Value, effectChange.Value.Value))
                    {
                        toChange.Add(new Tuple<IEffectDTO, double>(effectDTO, effectChange.Value.Value));
                    }
                }

                _document.FiltersService.UpdateEffects(GetPresetEffectsGroupName(), presetName, toChange);
            }
        }

        protected virtual string GetPresetEffectsGroupName()
        {
            return String.Empty;
        }

        protected virtual string GetDefaultValuesPresetName()
        {
            return String.Empty;
        }

        private Dictionary<string, double?> GetDefaultValuesPreset()
        {
            var defaultValuesPreset = new Dictionary<string, double?>(); 
            // Covers only parameters that some preset sets to a value. Add would throw on a
            // duplicate name, which GetPresetEffects avoids by collecting each name once.
            foreach (EffectModel effect in _presetEffects)
            {
                defaultValuesPreset.Add(effect.ParamName, effect.Default);
            }
            return defaultValuesPreset;
        }

        private bool IsDefaultValuesPreset()
        {
            // True for an empty list, since All over no elements is true.
            return _presetEffects.All(effect => IsEqual(effect.Value, effect.Default));
        }

        protected virtual List<EffectModel> GetPresetEffects()
        {
            List<EffectModel> presetEffects = new List<EffectModel>();

            if (Presets == null)
            {
                return presetEffects;
            }

            foreach (var preset in Presets.Values)
            {
                foreach (var effectChange in preset.Where(eff => eff.Value.HasValue))
                {
                    // Each parameter name is added once even when several presets set it. Names
                    // without a matching effect are dropped.
                    if (!presetEffects.Any(eff => eff.ParamName == effectChange.Key))
                    {
                        var effect = GetEffect(effectChange.Key);
                        if (effect != null)
                        {
                            presetEffects.Add(effect);
                        }
                    }

                }

            }

            return presetEffects;
        }

        protected bool IsEqual(double val1, double val2)
        {
            return Math.Abs(val1 - val2) < TOLERANCE;
        }

        private void InitPresets()
        {
            // Falls back to an empty dictionary when the data is missing or of another type, so
            // later code can enumerate Presets without null checks.
            Presets = GetExpandedFilterData("Presets") as Dictionary<string, Dictionary<string, double?>> ?? new Dictionary<string, Dictionary<string, double?>>();

            // Collected once, so only these effects trigger a new match when their value changes.
            _presetEffects = GetPresetEffects();

            SubscribePresetEffectsChanged();
            UpdateCurrentPresetName();
        }

        private IEffectDTO GetEffectDTO(string paramName)
        {
            return GetFullListEffects().FirstOrDefault(e => e.ParamName == paramName);
        }

        private void SubscribePresetEffectsChanged()
        {
            foreach (EffectModel effect in _presetEffects)
            {
                effect.ValueChanged += EffectOnValueChanged;
            }
        }

        private void EffectOnValueChanged()
        {
            UpdateCurrentPresetName();
        }

        private void UpdateCurrentPresetName()
        {
            var oldValue = CurrentPresetName;

            // Starts from the Custom name and keeps it if no preset matches. Presets are tried in
            // dictionary order, and the first match wins.
            CurrentPresetName = "Custom".Translate();

            foreach (var presetSet in Presets)
            {
                // The defaults preset is judged by the effects' Default values, not by its own
                // entries.
                if ((presetSet.Key == GetDefaultValuesPresetName()) && IsDefaultValuesPreset())
                {
                    CurrentPresetName = GetDefaultValuesPresetName().Translate();
                    break;
                }

                var preset = presetSet.Value;

                if (preset != null)
                {
                    List<KeyValuePair<string, double?>> presetEffects = preset.Where(ec => ec.Value.HasValue).ToList();

                    // A preset whose entries are all null never matches.
                    if (presetEffects.Count != 0)
                    {
                        bool sameAsPreset = true;
                        foreach (var effectChange in presetEffects)
                        {
                            EffectModel effect = GetEffect(effectChange.Key);
                            // A parameter with no effect model makes this preset not match.
                            if (effect == null)
                            {
                                sameAsPreset = false;
                                break;
                            }

                            sameAsPreset &= IsEqual(effect.Value, effectChange.Value.Value);

                            if (!sameAsPreset)
                            {
                                break;
                            }
                        }

                        if (sameAsPreset)
                        {
                            CurrentPresetName = presetSet.Key.Translate();
                            break;
                        }
                    }
                }
            }

            // The event fires only when the resulting name actually differs from the previous one.
            if (oldValue != CurrentPresetName)
            {
                this.RaiseCurrentPresetNameChanged();
            }
        }

        private void RaiseCurrentPresetNameChanged()
        {
            CurrentPresetNameChanged?.Invoke();
        }
    }
}
