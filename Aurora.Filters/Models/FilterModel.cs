/*
 * Base model for one filter. It is built from a filter record and creates one effect model per
 * effect in the record and its sub-filters. Every value, opacity, enable and optional-data change
 * is forwarded to the parent filters group. When the group pushes a new record through SetDTO,
 * matching effect models are refreshed by ParamName and EffectName, and FilterUpdated is raised.
 * Reset returns all effects to their defaults, asks the group to reset the filter and raises
 * FilterReset; BatchReset does only the first step.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using System;
using System.Linq;
using Common.Localizer.Helpers;
using Aurora.Filters.Models.Effects;
using Aurora.Filters.Models.Factories;

namespace Aurora.Filters.Models
{
    public abstract class FilterModel
    {
        private FiltersGroupModel _parentfiltersGroup;
        private IFilterDTO _filterDTO;
        private IImageDocument document;

        public event Action FilterUpdated;
        public event Action FilterReset;

        /// <summary>
        /// Filled once in Init, in GetFullListEffects order: own effects first, then each
        /// sub-filter's. Later records update these objects in place and never add or remove any.
        /// </summary>
        internal IList<IEffectModel> Effects { get; private set; }
        internal bool IsFilterEnabled { get; set; }
        internal bool IsHiddenFilter { get; private set; }

        public FilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter)
        {
            _parentfiltersGroup = filtersGroup;
            _filterDTO = filter;
            Init();
        }

        /// <summary>
        /// Chains to the first constructor, so Init has run before document is stored.
        /// </summary>
        public FilterModel(FiltersGroupModel filtersGroup, IFilterDTO filter, IImageDocument document) : this(filtersGroup, filter)
        {
            this.document = document;
        }

        internal string Name
        {
            get { return _filterDTO.Name; }
        }

        /// <summary>
        /// True only for LayerEnabledEnum.Enable; every other value counts as disabled.
        /// </summary>
        private bool GetFilterEnabled()
        {
            if (GetDTO().LayerEnabled == LayerEnabledEnum.Enable)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal void SetOptionalDataEffect(IEffectDTO effect)
        {
            _parentfiltersGroup.SetOptionalDataEffect(_filterDTO.Name, _filterDTO.FilterType, effect);
        }

        internal void PreviewSetOptionalData(IEffectDTO effect, object newOptionalData)
        {
            _parentfiltersGroup.PreviewSetOptionalData(effect, newOptionalData);
        }

        internal void UpdateEffect(IEffectDTO effect, double newValue)
        {
            _parentfiltersGroup.UpdateEffect(_filterDTO.Name, effect, newValue);
        }

        internal void PreviewUpdateValue(IEffectDTO effect, double nextValue)
        {
            _parentfiltersGroup.PreviewUpdateValue(effect, nextValue);
        }

        internal void PreviewUpdateOpacity(uint layerID, double newOpacity)
        {
            _parentfiltersGroup.PreviewUpdateOpacity(layerID, newOpacity);
        }

        internal void UpdateOpacity(uint layerID, double newOpacity)
        {
            _parentfiltersGroup.UpdateOpacity(layerID, newOpacity);
        }

        internal void UpdateEnabled(bool isEnable)
        {
            _parentfiltersGroup.UpdateEnabled(GetDTO().ID, _filterDTO.Name, isEnable);
        }

        /// <summary>
        /// True as soon as any effect differs from its default. A filter with no effects reports
        /// false.
        /// </summary>
        internal virtual bool IsFilterChanged()
        {
            foreach (var effect in Effects)
            {
                if (effect.IsValueChanged)
                {
                    return true;
                }
            }

            return false;
        }

        internal void Delete()
        {
        }

        internal virtual void Reset()
        {
            foreach (var effect in Effects)
            {
                effect.Reset();
            }

            // Order: each effect is reset locally and raises ValueChanged, then the group resets
            // the filter, then FilterReset fires.
            _parentfiltersGroup.ResetFilter(this);
            RaiseFilterReset();
        }

        internal virtual void BatchReset()
        {
            foreach (var effect in Effects)
            {
                effect.Reset();
            }
        }

        internal void IsEnable(bool mode)
        {
            _parentfiltersGroup.IsEnable(mode);
        }

        internal void SetSelected()
        {
            _parentfiltersGroup.SetSelectedFilter(this);
        }

        internal FiltersGroupModel GetFiltersGroupModel()
        {
            return _parentfiltersGroup;
        }

        internal IFilterDTO GetDTO()
        {
            return _filterDTO;
        }

        /// <summary>
        /// The record must be replaced before the enabled flag is read from it and before the
        /// effects are matched against its full effect list.
        /// </summary>
        internal void SetDTO(IFilterDTO filter)
        {
            _filterDTO = filter;
            IsFilterEnabled = GetFilterEnabled();

            UpdateDTO();
            RaiseFilterUpdated();
        }

        internal EffectModel GetEffect(string paramName)
        {
            // Returns the first match by ParamName only, so when sub-filters repeat a name the
            // earliest in Effects wins. Returns null when nothing matches. The cast throws if the
            // match is not an EffectModel.
            return (EffectModel)Effects.FirstOrDefault(name => name.ParamName.Equals(paramName));
        }

        internal EffectModel GetEffect(string paramName, string MiplEffectName)
        {
            return (EffectModel)Effects.FirstOrDefault(effect => effect.ParamName.Equals(paramName) && effect.EffectName.Equals(MiplEffectName));
        }

        /// <summary>
        /// Same search as GetEffect, with the match cast to OptionalDataModel instead.
        /// </summary>
        internal OptionalDataModel GetOptionalData(string paramName)
        {
            return (OptionalDataModel)Effects.FirstOrDefault(name => name.ParamName.Equals(paramName));
        }

        internal OptionalDataModel GetOptionalData(string paramName, string MiplEffectName)
        {
            return (OptionalDataModel)Effects.FirstOrDefault(effect => effect.ParamName.Equals(paramName) && effect.EffectName.Equals(MiplEffectName));
        }

        /// <summary>
        /// Returns null when the group has no data for this layer and filter type, or no entry for
        /// key. The null-conditional skips TryGetValue when the dictionary is missing.
        /// </summary>
        internal object GetExpandedFilterData(string key)
        {
            object result = null;

            var filterType = GetFilterTypeForExpandedData(key);
            _parentfiltersGroup.GetFilterExpandedData(_filterDTO.ParentLayerID, filterType)?.TryGetValue(key, out result);

            return result;
        }

        private Common.Infrastructure.Enums.Filters GetFilterTypeForExpandedData(string key)
        {
            // Presets of the grouped hair-color filter are looked up under a separate filter type.
            // Every other key or type uses the filter's own type.
            if (key == "Presets" && _filterDTO.FilterType == Common.Infrastructure.Enums.Filters.HairColorGrouped)
            {
                return Common.Infrastructure.Enums.Filters.HairColorGroupedHairColor;
            }
            else
            {
                return _filterDTO.FilterType;
            }
        }

        private void Init()
        {
            // Effects is filled before the flags. Derived constructors run after this, so they see
            // a complete list.
            Effects = GetFullListEffects().Select(effect => FactoryEffects.GetEffect(this, effect)).ToList();
            IsFilterEnabled = GetFilterEnabled();
            IsHiddenFilter = _filterDTO.FilterType == Common.Infrastructure.Enums.Filters.Hidden;
        }

        protected List<IEffectDTO> GetFullListEffects()
        {
            // Copies the record's own effects, so appending sub-filter effects never changes the
            // record's list. Sub-filter effects follow in sub-filter order.
            var fullList = new List<IEffectDTO>(_filterDTO.Effects);

            if (_filterDTO.SubFilters != null)
            {
                _filterDTO.SubFilters.ForEach(sublayer =>
                {
                    fullList.AddRange(sublayer.Effects);

                });
            }
            return fullList;
        }

        private void UpdateDTO()
        {
            GetFullListEffects().ForEach(effect =>
            {
                // Effects in the new record with no matching model are ignored.
                var changeModel = Effects.FirstOrDefault(x => x.ParamName == effect.ParamName && x.EffectName == effect.EffectName);
                if (changeModel != null)
                {
                    changeModel.UpdateModel(effect);
                }
            });
        }

        private void RaiseFilterUpdated()
        {
            FilterUpdated?.Invoke();
        }

        private void RaiseFilterReset()
        {
            FilterReset?.Invoke();
        }
    }
}
