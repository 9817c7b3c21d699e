/*
 * Turns a preset into a queue of operations on a Processing instance. In order, it can set layer
 * opacity and filter amount, build the develop filter tree, add each preset filter, add a
 * sharpening filter and add a render step. Every filter and effect gets a new ID from one number
 * generator shared by all methods. Each filter becomes an AddFilterLayerOperation under its
 * parent, then one AddEffectOperation per effect name. After that, a parameter operation is queued
 * only for values the preset changed. Work happens only when the Processing runs the queued
 * operations, so the order of the calls sets the order of the layers and parameters.
 */
using Common.Core.Containers;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Core.Services;
using Common.Core.MiplModels;
using Common.Core.Storages;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using CyraTo;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.BatchProcessing.Base
{
    using Filters = Common.Infrastructure.Enums.Filters;
    /// <summary>
    /// Base model that provides basic methods for batch processing LUTs and Processing settings
    /// </summary>
    public abstract class BatchProcessingBaseModel
    {
        #region private fields

        /// <summary>
        /// Filter name used to find the adjustment-layer info that AddSharpenFilter builds its
        /// filter from.
        /// </summary>
        private const string SHARPENING = "MicroSharpnessAdjustmentLayer";

        /// <summary>
        /// Tool That Sleeps and Wakes up
        /// </summary>
        protected ManualResetEventSlim _manualReset;

        /// <summary>
        /// Supplies the layer, filter and effect IDs for every queued operation; subclasses also
        /// take layer IDs from it.
        /// </summary>
        protected INumberGeneratorService _numberGenerator;
        /// <summary>
        /// Builds the preview render settings used by AddRenderOperation.
        /// </summary>
        private BatchSettingsHelper _batchSettingsHelper;
        /// <summary>
        /// Passed into each RenderOperation.
        /// </summary>
        private IOpreationIdGenerator _idGenerator;

        #endregion

        #region constructor

        /// <summary>
        /// ManualResetEventSlim starts unsignaled, so a Wait on it blocks until Set is called.
        /// </summary>
        protected BatchProcessingBaseModel()
        {
            this._manualReset = new ManualResetEventSlim();
            _numberGenerator = new NumberGeneratorService();
            _batchSettingsHelper = new BatchSettingsHelper();
            _idGenerator = new OpreationIdGenerator();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Exposes the same event that subclasses wait on, so outside code can observe it or reset
        /// it.
        /// </summary>
        public ManualResetEventSlim ResetEvent { get { return this._manualReset; } }

        #endregion

        #region private methods

        /// <summary>
        /// Set the layer properties from the original image
        /// </summary>
        /// <param name="processing">The Processing to which the layer is added</param>
        /// <param name="layerID">LayerID</param>
        protected virtual void SetLayerProperties(Processing.Processing processing, uint layerID)
        {
            // in batch processing, set opacity to 100%
            processing.EnqueueOperation(new SetLayerOpacityOperation(layerID, 1));
            // in batch processing, set image develop intensity to 100%
            processing.EnqueueOperation(new SetFiltersAmountOperation(layerID, 1));
        }


        /// <summary>
        /// Adds the default raw processing filter
        /// </summary>
        /// <param name="processing">The Processing to which the image is added</param>
        /// <param name="image">The MiplImage data source</param>
        /// <param name="layerID">The LayerID</param>
        protected virtual void AddDevelopLayer(Processing.Processing processing, MiplImage image, IFiltersGroupDTO preset, uint layerID)
        {
            // Each builder below returns silently when processing is null, so nothing is queued.
            if (processing == null)
            {
                return;
            }

            // Without develop filter info in the app storage, no develop layer is added at all.
            var layerInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(FilterNamesCollection.ToFiltersName(Filters.DevelopFilter));

            if (layerInfo == null)
            {
                return;
            }

            // Collects preset values for the develop parameters. This list stays empty when the
            // preset is null or has no develop filter. In that case every SetEffectValue call gets
            // a null preset parameter, and the develop effects are added with no parameter
            // operations.
            List<IEffectDTO> presetEffects = new List<IEffectDTO>();

            if (preset != null)
            {
                // Only the first develop filter in the preset is used.
                var developFilter = preset.Filters.FirstOrDefault(x => x.FilterType == Filters.DevelopFilter);

                if (developFilter != null)
                {
                    // Only the Effects of the sub-filters are collected; a null SubFilters list
                    // adds nothing.
                    developFilter.SubFilters?.ForEach(x => presetEffects.AddRange(x.Effects));
                }
            }

            // Only this top-level develop filter is added as a first child; its recursive children
            // use the default false.
            AddDevelopFilter(processing, image, layerInfo, presetEffects, layerID, true);
        }

        /// <summary>
        /// Adds the preset to the pocessing
        /// </summary>
        /// <param name="processing">The Processing</param>
        /// <param name="preset">The preset</param>
        /// <param name="image">The MiplImage</param>
        /// <param name="layerID">The Layer ID</param>
        protected virtual void AddPresetToPrecessing(Processing.Processing processing, IFiltersGroupDTO preset, MiplImage image, uint layerID)
        {
            if (processing == null)
            {
                return;
            }

            // The preset must be non-null here. Develop filters in it are skipped by AddFilter,
            // because AddDevelopLayer builds those separately.
            preset.Filters.ToList().ForEach(x =>
            {
                AddFilter(processing, image, x, layerID);
            });
        }
        
        /// <summary>
        /// Set the preset intensity
        /// </summary>
        /// <param name="processing">The Processing</param>
        /// <param name="amount">The amount</param>
        /// <param name="layerID">The Layer ID</param>
        protected virtual void SetPresetAmount(Processing.Processing processing, double amount, uint layerID)
        {
            // Queues one amount change for the whole layer; the value is passed through unchecked.
            processing.EnqueueOperation(new SetFiltersAmountOperation(layerID, amount));
        }

        /// <summary>
        /// Adds the develop filter to Processing from the PresetFilter
        /// </summary>
        /// <param name="processing">Processing</param>
        /// <param name="image">MiplImage</param>
        /// <param name="filter">AdjustmentLayerInfo</param>
        /// <param name="presetEffects">Effects from the PresetFilter</param>
        /// <param name="parentID">Parent ID</param>
        /// <param name="isFirstChild">Is First Child Flag</param>
        protected virtual void AddDevelopFilter(Processing.Processing processing,
            MiplImage image,
            AdjustmentLayerInfo filter,
            List<IEffectDTO> presetEffects,
            uint parentID,
            bool isFirstChild = false)
        {
            if (processing == null)
            {
                return;
            }

            // Each node of the develop tree takes a fresh ID, which then becomes the parent ID of
            // its effects and child filters.
            uint filterID = this._numberGenerator.GetNextID();

            processing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, isFirstChild));

            // Effects come from the layer info, chosen by whether the image is raw, and are
            // grouped by EffectName. Each effect is created once and all its parameters are set on
            // it. For example, parameters with effect names A, A and B queue two
            // AddEffectOperations.
            foreach (var effectGroup in filter.GetEffects(LayerTypeEnum.AdjustmentLayer, image.GetIsRaw()).Cast<EffectDTO>().ToList().GroupBy(p => p.EffectName, x => x))
            {
                if (processing != null)
                {
                    var effectID = this._numberGenerator.GetNextID();
                    processing.EnqueueOperation(new AddEffectOperation(image, filterID, effectID, effectGroup.Key, null));
                    // Each parameter is cloned, so writing the preset value into it leaves the
                    // shared layer info unchanged. The preset value is matched by ParamName across
                    // the whole flattened list, so the first match wins.
                    effectGroup.ToList().ForEach(dto => SetEffectValue(processing, filterID, effectID, (IEffectDTO)dto.Clone(),
                        presetEffects.FirstOrDefault(x => x.ParamName == dto.ParamName)));
                }
            }

            // Children are added under this filter's ID.
            filter.Child?.ForEach(x => AddDevelopFilter(processing, image, x, presetEffects, filterID));
        }

        protected virtual void AddSharpenFilter(Processing.Processing processing, MiplImage image, SharpenTypes sharpen, bool isRaw,
            uint parentID)
        {
            if (processing == null)
            {
                return;
            }

            // The sharpen type and raw flag choose the parameter values; when none exist, no
            // sharpening filter is added.
            var effectParams = SharpenTypeCollections.GetEffectParamsForSharpen(sharpen, isRaw);

            if (effectParams == null)
            {
                return;
            }

            var layerInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfoByFilterName(SHARPENING);

            if (layerInfo == null)
            {
                return;
            }

            // The filter's effects come from the filter-layer effects of the info with the raw
            // flag false, filled with the sharpen values. isRaw only affects which values are
            // used.
            var filter = new FilterDTO(FilterNamesCollection.ToFilterNamesEnum(layerInfo.Identifier), layerInfo.Name, 0, 0, false);
            var layerInfoEffects = layerInfo.GetEffects(LayerTypeEnum.FilterLayer, false);
            filter.Effects = GetEffects(layerInfoEffects, effectParams);

            // Goes through the same path as preset filters, so only parameters that SetEffectValue
            // considers changed are queued.
            AddFilter(processing, image, filter, parentID);
        }

        /// <summary>
        /// Add Filter to Processing
        /// </summary>
        /// <param name="processing">Processing</param>
        /// <param name="image">MiplImage</param>
        /// <param name="filter">Filter</param>
        /// <param name="parentID">Parent ID</param>
        protected virtual void AddFilter(Processing.Processing processing, MiplImage image, IFilterDTO filter, uint parentID)
        {
            if (processing == null)
            {
                return;
            }

            // Develop filters are built only by AddDevelopFilter; skipping them here keeps the
            // develop layer from being added twice.
            if (filter.FilterType == Filters.DevelopFilter)
            {
                return;
            }

            uint filterID = this._numberGenerator.GetNextID();

            processing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, false));

            // With no blend mode set, no blend operation is queued.
            if (filter.BlendMode != BlendModeEnum.BlendModeNone)
            {
                processing.EnqueueOperation(new SetBlendModeOperation(filterID, filter.BlendMode));
            }

            foreach (var effectGroup in filter.Effects.Cast<EffectDTO>().ToList().GroupBy(p => p.EffectName, x => x))
            {
                if (processing != null)
                {
                    var effectID = this._numberGenerator.GetNextID();
                    processing.EnqueueOperation(new AddEffectOperation(image, filterID, effectID, effectGroup.Key, null));
                    // Each parameter is passed as its own preset value, so a value is queued only
                    // when IsEffectChanged reports a change.
                    effectGroup.ToList().ForEach(parameter => SetEffectValue(processing, filterID, effectID, (IEffectDTO)parameter.Clone(), parameter));
                }
            }

            if (filter.SubFilters != null)
            {
                // Sub-filters are added recursively under this filter's ID, with their own blend
                // modes and effects.
                filter.SubFilters.ForEach(x => AddFilter(processing, image, x, filterID));
            }
        }

        /// <summary>
        /// Set the effect value to Processing 
        /// </summary>
        /// <param name="processing">Processing</param>
        /// <param name="filterID">FilterID</param>
        /// <param name="effectID">EffectID</param>
        /// <param name="parameter">EffectParameter</param>
        /// <param name="presetParameter">EffectParameter (from PresetFilter)</param>
        protected virtual void SetEffectValue(Processing.Processing processing, uint filterID, uint effectID,
            IEffectDTO parameter, IEffectDTO presetParameter)
        {
            if (processing == null)
            {
                return;
            }

            // No matching preset value means the effect keeps its default, and nothing is queued.
            if (presetParameter == null)
            {
                return;
            }

            // Unchanged preset values are skipped, so only values that differ from the defaults
            // produce operations.
            if (!((EffectDTO)presetParameter).IsEffectChanged())
            {
                return;
            }

            // This is a reference comparison. A clone gets the preset's value copied in, while the
            // same object already holds it.
            if (parameter != presetParameter)
            {
                ((EffectDTO)parameter).Value = presetParameter.Value;
            }

            // The parameter must also implement IEffectMIPL, or this cast throws.
            processing.EnqueueOperation(new SetEffectParameterOperation(
                filterID, effectID, parameter.ParamName, ((IEffectMIPL)parameter).GetValue(), false));

            // Only these three optional data types also send the preset's OptionalData; other
            // types send just the value.
            switch (parameter.OptionalDataType)
            {
                case OptionalDataTypes.ArrayDouble:
                case OptionalDataTypes.FilterParamsContainerArrayValue:
                case OptionalDataTypes.FilterParamsContainerArrayValueOrderPair:
                    processing.EnqueueOperation(new SetOptionalDataParameterOperation(
                                                    filterID, effectID, parameter.ParamName, presetParameter.OptionalData));
                    break;
            }
        }

        /// <summary>
        /// Add Processing (Render) Operation
        /// </summary>
        /// <param name="processing">Processing</param>
        /// <param name="originalSize">Original Image Size</param>
        /// <param name="targetSize">Target Image Size</param>
        protected virtual void AddRenderOperation(
            Processing.Processing processing,
            Size originalSize,
            Size targetSize)
        {
            if (processing == null)
            {
                return;
            }

            // The settings are built from the original and target sizes for a preview render.
            var renderSetting = _batchSettingsHelper.CreateRenderSettingForPreview(originalSize, targetSize);
            var renderOperation = new RenderOperation(_idGenerator, renderSetting);

            processing.EnqueueOperation(renderOperation);
        }

        #endregion        

        #region private methods

        /// <summary>
        /// Returns clones of the given effects with values looked up by ParamName. A name that is
        /// missing from effectParamsValues gets the default KeyValuePair, whose Value is 0, so that
        /// parameter is set to 0.
        /// </summary>
        private List<IEffectDTO> GetEffects(List<EffectDTO> effectsDTO, List<KeyValuePair<string, double>> effectParamsValues)
        {
            List<IEffectDTO> returnEffects = new List<IEffectDTO>();

            foreach (var groupEffect in effectsDTO.GroupBy(p => p.EffectName, x => x))
            {
                CommonWrapper.GetEffectParameters(groupEffect.Key);

                foreach (var effectDTO in groupEffect)
                {
                    var newItem = (EffectDTO)effectDTO.Clone();
                    var correspodingValue = effectParamsValues.FirstOrDefault(x => x.Key == newItem.ParamName);
                    SetEffectDTOValue(newItem, correspodingValue.Value);

                    returnEffects.Add(newItem);
                }
            }

            return returnEffects;
        }

        private void SetEffectDTOValue(EffectDTO parameter, double value)
        {
            parameter.Value = value;
        }

        #endregion
    }
}
