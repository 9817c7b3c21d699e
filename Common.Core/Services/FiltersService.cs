/*
 * Turns filter and effect edits from the UI into calls on the layers manager and, for committed
 * changes, into localized steps in the history. Each committing method changes the layer data
 * first, then builds its label with TranslatorExtension.Translate and string.Format or
 * interpolation, then calls AddStep. Preview methods forward to the manager's preview calls and
 * add no step, while their Set counterparts commit the value. The only shared state is the two
 * injected references: the current layer and current filter are always read from the layers
 * manager. Temperature and tint picking find effects by parameter name across a filter and its
 * nested subfilters.
 */
using Common.Core.Containers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Infrastructure.Common.Converter;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using CyraTo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Common.Core.Services
{
    using Filters = Common.Infrastructure.Enums.Filters;
    /// <summary>
    /// Filters data service.
    /// </summary>
    public class FiltersService
    {
        /// <summary>
        /// Every committing method ends with AddStep on this history, after the layers manager call
        /// has been made.
        /// </summary>
        private History _history;
        /// <summary>
        /// Receives every filter and effect operation; the service keeps no filter state of its
        /// own.
        /// </summary>
        private ILayersManager _layersManager;

        /// <summary>
        /// Filters data service constructor.
        /// </summary>
        public FiltersService(History history,
            ILayersManager layersManager,
            INumberGeneratorService numberGeneratorService)
        {
            _history = history;
            _layersManager = layersManager;
        }

        /// <summary>
        /// DeleteFilter.
        /// </summary>
        public void DeleteFilter(IFilterDTO filter)
        {
            // ID and name are captured before RemoveFilter, so the label is built from values read
            // ahead of the removal; the removal itself is addressed by filter ID only, with no
            // layer ID.
            uint filterID = filter.ID;
            string filterName = filter.Name;

            _layersManager.RemoveFilter(filterID);
            string historyName = string.Format(TranslatorExtension.Translate("Filter {0}: Deleted"), filterName);
            _history.AddStep(historyName);
        }

        /// <summary>
        /// DeleteAllFilters.
        /// Revert all filter in layer.
        /// </summary>
        public void DeleteAllFilters(ILayer layer)
        {
            // Removal is by layer ID, and layer.Name fills {0}, so a layer named Sky yields the
            // translated format with Sky in place of {0}.
            _layersManager.RemoveAllFilter(layer.ID);
            string historyName = string.Format(TranslatorExtension.Translate("{0}: Deleted all filters"), layer.Name);
            _history.AddStep(historyName);
        }

        /// <summary>
        /// AddFilter.
        /// </summary>
        public void AddFilter(string filterIdentifier, string filterName)
        {
            // Only the identifier reaches the layers manager; filterName is used solely for the
            // history label.
            _layersManager.AddFilter(filterIdentifier);
            string historyName = string.Format(TranslatorExtension.Translate("{0}: Added Filter"), filterName);
            _history.AddStep(historyName);
        }

        /// <summary>
        /// Duplicate Filter
        /// </summary>
        public void AddFilter(IFilterDTO filter, ushort position)
        {
            uint layerID = filter.ParentLayerID;
            // The new filter goes to the source filter's parent layer under the source's name,
            // with null as the third argument.
            _layersManager.AddFilter(layerID, filter.Name, (IFilterDTO)null);

            string historyName = string.Format(TranslatorExtension.Translate("{0}: Set Preset"), filter.Name);
            _history.AddStep(historyName);
        }

        /// <summary>
        /// Reset Filter
        /// </summary>
        public void ResetFilter(IFilterDTO filter)
        {
            // Reset is addressed by both the parent layer ID and the filter ID.
            _layersManager.ResetFilter(filter.ParentLayerID, filter.ID);
            string historyName = string.Format(TranslatorExtension.Translate("{0}: Reset"), filter.Name);
            _history.AddStep(historyName);
        }

        /// <summary>
        /// SetBlendModeFilter.
        /// </summary>
        public void SetBlendMode(uint layerID, IFilterDTO filter, BlendModeEnum blendMode)
        {
            _layersManager.SetFilterBlendMode(layerID, filter.ID, blendMode);

            string historyName = string.Format(TranslatorExtension.Translate("{0}: Blend"), filter.Name);
            // The blend mode's display name goes in as the step's second argument, separate from
            // the "{0}: Blend" label.
            string blendModeName = BlendModeEnumConverter.GetName(blendMode);
            _history.AddStep(historyName, blendModeName);
        }

        /// <summary>
        /// Resets all filters in layer.
        /// </summary>
        public void ResetAllFilters(string layerName)
        {
            // The reset always targets the manager's current layer; layerName only fills the
            // label, so it should be that layer's name for the step text to match.
            _layersManager.ResetAllFilters(_layersManager.CurrentLayer.ID);
            string historyName = string.Format(TranslatorExtension.Translate("{0}: Filters resetted"), layerName);
            _history.AddStep(historyName);
        }

        /// <summary>
        /// Set selected Filter.
        /// </summary>
        public void SelectedFilter(IFilterDTO filter)
        {
            uint filterID = filter.ID;
            // Selection adds no history step.
            _layersManager.SelectFilter(filterID);
        }

        /// <summary>
        /// Set filter opacity value.
        /// </summary>
        public void SetFilterOpacity(uint layerID, uint filterID, double opacity)
        {
            // Commits opacity without a history step; PreviewUpdateOpacity is the non-committing
            // counterpart.
            _layersManager.SetFilterOpacity(layerID, filterID, opacity);
        }

        /// <summary>
        /// Set Filters Amount value.
        /// </summary>
        public void SetFiltersAmount(uint layerID, double newAmount)
        {
            _layersManager.SetFiltersAmount(layerID, newAmount);
            // The label uses the current layer's name, not the layer named by layerID, and shows
            // the amount as a whole percent truncated by the int cast: newAmount 0.456 gives 45.6,
            // then 45.
            _history.AddStep(_layersManager.CurrentLayer.Name + TranslatorExtension.Translate(": Filters Amount + ") + (int)(newAmount * 100d));
        }

        /// <summary>
        /// Set selected filter Enable.
        /// </summary>
        public void SetFilterEnabled(uint layerID, uint filterID, string filterName, bool isEnable)
        {
            _layersManager.SetFilterEnabled(layerID, filterID, isEnable);
            // Picks the enabled or disabled format before filling in filterName, so each state has
            // its own translatable string.
            string isEnabled = (isEnable) ? TranslatorExtension.Translate("{0}: Enabled") :
                TranslatorExtension.Translate("{0}: Disabled");

            string historyName = string.Format(isEnabled, filterName);
            _history.AddStep(historyName);
        }

        /// <summary>
        /// Set the selected filter Enable.
        /// </summary>
        public void ChangedEnabledFilter(bool isEnable)
        {
            // Works on the manager's current filter; when there is none, nothing is changed or
            // recorded.
            IFilterDTO filter = _layersManager.CurrentFilter;
            if (filter == null)
            {
                return;
            }
            SetFilterEnabled(filter.ParentLayerID, filter.ID, filter.Name, isEnable);
        }

        /// <summary>
        /// Set Filter Wrapped
        /// </summary>
        public void SetFilterWrapped(uint layerID, uint filterID, bool isFilterWrapped)
        {
            // Commits the wrapped flag with no history step.
            _layersManager.SetFilterWrapped(layerID, filterID, isFilterWrapped);
        }

        /// <summary>
        /// Preview update filter opacity.
        /// </summary>
        public void PreviewUpdateOpacity(uint layerID, uint filterID, double newOpacity)
        {
            // Preview only: the value is pushed to the manager's preview call and no history step
            // is written.
            _layersManager.PreviewSetOpacityFilter(layerID, filterID, newOpacity);
        }

        /// <summary>
        /// Preview update filter Amount.
        /// </summary>
        public void PreviewUpdateFiltersAmount(uint layerID, double newAmount)
        {
            _layersManager.PreviewSetFiltersAmount(layerID, newAmount);
        }

        /// <summary>
        /// Set Reorder.
        /// </summary>
        public void ReorderFilter(IFilterDTO filter, IFilterDTO moveOverFilter)
        {
            // Reordering works on the current layer's filter list, which is also used below to
            // find the moved filter and its position.
            var filters = _layersManager.CurrentLayer.FiltersGroup.Filters;
            uint filterID = filter.ID;
            uint filterOverID = moveOverFilter.ID;

            IFilterDTO tempFilter = moveOverFilter;

            // An unchangeable target is not used as the drop point; the next movable filter after
            // it takes its place.
            if (tempFilter.IsFilterUnchangeable)
            {
                // The first SkipWhile and Skip drop entries up to and including the target, and the
                // second drops the unchangeable run after it; if nothing movable follows, the
                // result is null.
                tempFilter = filters.SkipWhile(x => x.ID != moveOverFilter.ID).Skip(1)
                                    .SkipWhile(x => x.IsFilterUnchangeable)
                                    .FirstOrDefault();
            }

            // No movable target was found: nothing is moved and no step is recorded.
            if (tempFilter == null)
                return;

            // Dropping a filter onto itself, directly or after the skip, moves nothing and records
            // nothing.
            if (tempFilter.ID != filterID)
            {
                filterOverID = tempFilter.ID;
                _layersManager.MoveFilter(filterID, filterOverID);

                // The moved filter is looked up again after MoveFilter; if it is not found, the
                // label gets a null name and IndexOf returns -1, giving position 0.
                var currentFilter = filters.FirstOrDefault(x => x.ID == filterID);

                // The position is 1-based: index 2 is shown as 3.
                string historyName = string.Format(TranslatorExtension.Translate("{0}: Moved to Position    {1}"),
                                                   currentFilter?.Name,
                                                   filters.IndexOf(currentFilter) + 1);
                _history.AddStep(historyName);
            }
        }

        /// <summary>
        /// Set clip path animation value.
        /// </summary>
        public void SetOptionalDataEffect(string filterName, Filters filterType, IEffectDTO effect)
        {
            // Commits the effect's current OptionalData, then labels the step as filter name,
            // effect name and type text; the text is empty for filter types
            // GetHistoryInfoOptionalData does not list.
            _layersManager.SetParameterOptinalData(effect, effect.OptionalData);
            var thumbnailData = GetHistoryInfoOptionalData(filterType);
            var historyName = $"{filterName}: {effect.Name}: {thumbnailData}";
            _history.AddStep(historyName);
        }

        /// <summary>
        /// Preview set clip path.
        /// </summary>
        public void PreviewSetOptionalData(IEffectDTO effect, object newOptionalData)
        {
            // Preview only; no history step.
            _layersManager.PreviewSetOptionalData(effect, newOptionalData);
        }

        /// <summary>
        /// Set clip path info.
        /// </summary>
        public void SetParameterOptinalDataInfo(IEffectDTO effect)
        {
            // Commits the effect's OptionalDataInfo with no history step.
            _layersManager.SetParameterOptinalDataInfo(effect, effect.OptionalDataInfo);
        }

        /// <summary>
        /// Sets temperature and tint value from picked pixel data.
        /// </summary>
        public void SetTemperatureTintFromPixel(IFilterDTO filter, PixelRGBFloat pixel)
        {
            // Resolves the picked pixel's color to temperature and tint through the manager and
            // passes the result to the shared private overload.
            var temperatureTint = _layersManager.GetTemperatureTint(pixel);
            SetTemperatureTintFromPixel(filter, temperatureTint);
        }

        /// <summary>
        /// Sets temperature and tint value from picked pixel data.
        /// </summary>
        public void SetTemperatureTintFromPixel(IFilterDTO filter, Point pixelPosition)
        {
            // Same as the color overload, but the manager samples at a pixel position.
            var temperatureTint = _layersManager.GetTemperatureTint(pixelPosition);
            SetTemperatureTintFromPixel(filter, temperatureTint);
        }

        /// <summary>
        /// Sets temperature and tint value from picked pixel data.
        /// </summary>
        private void SetTemperatureTintFromPixel(IFilterDTO filter, TemperatureTintData temperatureTint)
        {
            // Null data ends the call with no effect changed.
            if (temperatureTint == null)
            {
                return;
            }

            // Effects are found by ParamName across the filter and its subfilters; if only one of
            // the two exists, only that one is updated.
            var temperatureEffect = GetEffect(filter, "Temperature");
            if (temperatureEffect != null)
            {
                // Temperature is converted by FiltersHelper before being set, while tint is
                // written as given; each update that changes a value records its own step, so one
                // pick can add two steps.
                UpdateEffect(filter.Name,
                             temperatureEffect,
                             FiltersHelper.ConvertTemperatureForPickerToModel(temperatureTint.Temperature),
                             false);
            }

            var tintEffect = GetEffect(filter, "Tint");
            if (tintEffect != null)
            {
                UpdateEffect(filter.Name, tintEffect, temperatureTint.Tint);
            }
        }

        /// <summary>
        /// Set filter effect value.
        /// </summary>
        public void UpdateEffect(string filterName, IEffectDTO effect, double newValue, bool forceWriteToHistory = false)
        {
            // SetEffectParameter reports whether the value changed; an unchanged value adds no
            // step unless forceWriteToHistory is true.
            bool isValueChanges = _layersManager.SetEffectParameter(effect, newValue);

            if(isValueChanges || forceWriteToHistory)
            {
                SetEffectUpdatedHistoryStep(filterName, effect, newValue);
            }
        }

        /// <summary>
        /// Sets the value without checking the result and without any history step.
        /// </summary>
        public void UpdateEffect(IEffectDTO effect, double newValue)
        {
            _layersManager.SetEffectParameter(effect, newValue);
        }

        /// <summary>
        /// Builds the step as "filter: effect" plus a separate value text.
        /// </summary>
        private void SetEffectUpdatedHistoryStep(string filterName, IEffectDTO effect, double value)
        {
            var mainDescription = $"{filterName}: {effect.Name}";
            // A per-effect GetHistoryValue formatter is used when set; otherwise the value is
            // printed with invariant culture, so 0.5 shows as 0.5 even under a comma-decimal
            // locale.
            var valueDescription = effect.GetHistoryValue != null ? effect.GetHistoryValue?.Invoke(value) : 
                value.ToString(CultureInfo.InvariantCulture);
            _history.AddStep(mainDescription, valueDescription);
        }

        /// <summary>
        /// All pairs are applied in one manager call and recorded as one step with the caller's
        /// description, not one step per effect.
        /// </summary>
        public void UpdateEffects(string filterName, string stepDescription, IList<Tuple<IEffectDTO, double>> effectValuePairs)
        {
            _layersManager.SetEffectsParameters(effectValuePairs);
            _history.AddStep(filterName, stepDescription);
        }

        /// <summary>
        /// Update effect for preview.
        /// </summary>
        public void PreviewUpdateEffect(IEffectDTO effect, double nextValue)
        {
            // Preview only; no history step.
            _layersManager.PreviewSetEffectParameter(effect, nextValue);
        }

        /// <summary>
        /// Update effect for preview.
        /// </summary>
        public void PreviewUpdateEffects(IList<Tuple<IEffectDTO, double>> effectValuePairs)
        {
            // Applies all pairs as a preview in one manager call, with no history step.
            _layersManager.PreviewSetEffectsParameters(effectValuePairs);
        }

        /// <summary>
        /// Maps a filter type to the optional-data step text: texture, curve or LUT file; any other
        /// type gets an empty string.
        /// </summary>
        private string GetHistoryInfoOptionalData(Filters filterType)
        {
            switch (filterType)
            {
                case Filters.CustomFlowers:
                    return TranslatorExtension.Translate("Set texture");
                case Filters.CustomCurvesRGB:
                    return TranslatorExtension.Translate("Curve Modified");
                case Filters.LutRGB:
                    return TranslatorExtension.Translate("Set lut file");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Depth-first search: the filter's own Effects first, then each subfilter recursively in
        /// order; the first ParamName match wins, and null is returned when nothing matches or
        /// there are no subfilters.
        /// </summary>
        private IEffectDTO GetEffect(IFilterDTO filter, string effectName)
        {
            var effect = filter.Effects.FirstOrDefault(eff => eff.ParamName == effectName);
            if (effect != null || filter.SubFilters == null)
            {
                return effect;
            }

            foreach (var filterItem in filter.SubFilters)
            {
                effect = GetEffect(filterItem, effectName);
                if (effect != null)
                {
                    return effect;
                }
            }

            return null;
        }
    }
}
