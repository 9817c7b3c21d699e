/*
 * Builds a preview image for a preset by replaying the preset's filters onto a copy of the
 * processing pipeline and blocking until that copy reports a finished render. The constructor
 * resolves the selected layer and subscribes to the copy's RenderFinished event. GetPreviewImage
 * then queues operations in a fixed order: strip the layers and mask above the selected layer,
 * reset its opacity and filter amount, rebuild the develop (color settings) filter tree, add the
 * preset's other filters, and request a render. PresetRenderFinished stores the image and releases
 * the wait handle, after which the handler is detached and the image returned. Every filter and
 * effect ID comes from the number generator held in the update data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media.Imaging;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations.Layers;
using Common.Core.Operations.Mask;
using Common.Core.Processing.RenderSettings;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using CyraTo;

namespace Common.Core.Models.Presets
{
    using Filters = Common.Infrastructure.Enums.Filters;
    //===============================================================================================================================================
    /// <summary>
    /// ’алтура€ модель-куча дл€ того, чтоб переправл€ть превьюшку пресета из processing .
    /// </summary>
    //===============================================================================================================================================
    internal class PresetUpdateModel
    {
        private PresetUpdateData       _presetUpdateData;
        /// <summary>
        /// Signalled only by PresetRenderFinished; GetPreviewImage blocks on it after the render
        /// has been queued.
        /// </summary>
        private ManualResetEventSlim   _resetEventImageRender;
        /// <summary>
        /// Written on the render callback, then cleared by GetPreviewImage after it is read so the
        /// model keeps no reference to the result.
        /// </summary>
        private BitmapSource           _presetImage;
        /// <summary>
        /// Resolved once at construction; null when the layers list is null or no layer has
        /// IdLayerSelect, in which case no develop filter is added.
        /// </summary>
        private Layer                  _layer;
        private PresetSettingsHelper   _presetSettingsHelper;
        private IProcessingManager     _processingManager;

        /// <summary>
        /// A filter containing any effect with one of these names is left out of the preview along
        /// with its sub-filters.
        /// </summary>
        internal static readonly List<string>              ListNoRenderEffects = new List<string>() { "MIPLDenoiseLaplacianEffect", "MIPLSharpenEffect", "MIPLDetailsEffect" };

        internal PresetUpdateModel(
            IProcessingManager    processingManager, 
            PresetUpdateData      presetUpdateData)
        {
            _processingManager    = processingManager;
            _presetUpdateData     = presetUpdateData;

            _layer                = GetCurrentLayer();

            _presetSettingsHelper = new PresetSettingsHelper();

            // Subscribed here, before any render is requested; GetPreviewImage removes the handler
            // once the image has arrived.
            _presetUpdateData.CopyProcessing.RenderFinished += PresetRenderFinished;

            _resetEventImageRender             = new ManualResetEventSlim();
            _resetEventImageRender.Reset();
        }

        /// <summary>
        /// ¬озвращает превьюшку дл€ настроек пресета.
        /// </summary>
        public BitmapSource GetPreviewImage()
        {
            // With no copy pipeline nothing is queued and the caller gets null.
            if (_presetUpdateData.CopyProcessing == null) return null;

            // The order matters: the copy is first reduced to the selected layer at full strength,
            // then the develop filter is queued with the first-child flag, then the preset's other
            // filters, and only then the render, so the render sees the whole setup.
            RemoveAboveLayers();

            SetLayerProperties();

            AddDevelopLayer();
            
            AddPresetToProcessing(_presetUpdateData.Preset);

            AddRenderOperation();

            // Blocks the calling thread until PresetRenderFinished receives a result of type
            // Preset.
            _resetEventImageRender.Wait();

            _presetUpdateData.CopyProcessing.RenderFinished -= PresetRenderFinished;

            var copy   = _presetImage;
            _presetImage = null;
            
            return copy;
        }

        private Layer GetCurrentLayer()
        {
            var layers = _presetUpdateData.LayersManager.Layers;

            if (layers == null) return null;

            // FirstOrDefault yields null when no layer has the selected ID, and the cast then also
            // gives null.
            var layer  = layers.FirstOrDefault(x => x.ID == _presetUpdateData.IdLayerSelect);

            return (Layer)layer;
        }

        private void SetLayerProperties()
        {
            if (_presetUpdateData.CopyProcessing == null) return;

            // Opacity and filter amount are both forced to 1 so the preview shows the preset at
            // full strength whatever the layer's current settings are.
            _presetUpdateData.CopyProcessing.EnqueueOperation(new SetLayerOpacityOperation(_presetUpdateData.IdLayerSelect, 1));
            _presetUpdateData.CopyProcessing.EnqueueOperation(new SetFiltersAmountOperation(_presetUpdateData.IdLayerSelect, 1));
        }

        private void RemoveAboveLayers()
        {
            if (_presetUpdateData.CopyProcessing == null) return;

            // Layers above the selected one and its mask are removed so they don't change the
            // preview.
            _presetUpdateData.CopyProcessing.EnqueueOperation(new RemoveAllAboveLayerOperation(_presetUpdateData.IdLayerSelect));
            _presetUpdateData.CopyProcessing.EnqueueOperation(new RemoveMaskOperation(_presetUpdateData.IdLayerSelect));
        }

        private void AddPresetToProcessing(IFiltersGroupDTO preset)
        {
            if (_presetUpdateData.CopyProcessing == null) return;

            // Each top-level filter is placed under the selected layer; AddFilter itself skips
            // color-settings filters and filters with no-render effects, and recurses into
            // sub-filters.
            preset.Filters.ToList().ForEach(x =>
                {
                    AddFilter(_layer, x, _presetUpdateData.IdLayerSelect);
            });
        }

        private void AddDevelopLayer()
        {
            if (_presetUpdateData.CopyProcessing == null) return;

            // Without an adjustment layer description for color settings the develop filter is
            // skipped entirely.
            var developLayer = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(FilterNamesCollection.ToFiltersName(Filters.ColorSettings));
            
            if (developLayer == null) return;

            // Collects the effects of every sub-filter of the preset's color-settings filter; with
            // no such filter the list stays empty, so SetEffectValue gets null for every develop
            // parameter and queues none of them.
            var devFilter        = _presetUpdateData.Preset.Filters.FirstOrDefault(x => x.FilterType == Filters.ColorSettings);
            var presetEffects    = new List<IEffectDTO>();

            if (devFilter != null)
            {
                if (devFilter.SubFilters != null)
                {
                    devFilter.SubFilters.ForEach(x =>
                    {
                        presetEffects.AddRange(x.Effects);
                    });
                }  
            }

            // The develop tree needs the layer's type, raw flag and ID, so it is only built when a
            // layer was resolved.
            if (_layer != null)
            {
                AddDevelopFilter(_layer, developLayer, presetEffects, _layer.ID, true);
            }
        }

        private void AddRenderOperation()
        {
            if (_presetUpdateData.CopyProcessing == null) return;

            // The render is sized from the processing rectangle and size recorded in the update
            // data.
            var renderSetting = _presetSettingsHelper.CreateRenderSettingForPreset(_presetUpdateData.ImageProcessingRect, _presetUpdateData.ImageProcessingSize);

            _processingManager.AddRenderOperationCopyProcessing(_presetUpdateData.CopyProcessing, renderSetting);
        }

        private void PresetRenderFinished(IRenderResult result)
        {
            // Results of other processing types are ignored, so only a Preset render releases the
            // wait.
            if (result.ProcessingType != ProcessingTypeEnum.Preset) return;

            _presetImage = result.ImageCurrent.Image;

            _resetEventImageRender.Set();
        }

        /// <summary>
        /// Queues a filter layer under parentID with a fresh ID, sets its blend mode when it isn't
        /// the enum default, adds one effect per distinct effect name and applies that group's
        /// parameters, then recurses into sub-filters with this filter's ID as parent. Example:
        /// effects named A, A, B give two AddEffectOperations, A with two SetEffectValue calls and
        /// B with one.
        /// </summary>
        private void AddFilter(ILayer layer, IFilterDTO filter, uint parentID)
        {
            if (_presetUpdateData.CopyProcessing == null) return;

            if (filter.FilterType == Filters.ColorSettings) return;

            // Checked before any ID is taken, so a dropped filter consumes no IDs.
            if (IsFilterConsistNoRenderEffect(filter)) return;

            var filterID = _presetUpdateData.NumberGenerator.GetNextID();

            _presetUpdateData.CopyProcessing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, false));

            if (filter.BlendMode != default(BlendModeEnum))
            {
                _presetUpdateData.CopyProcessing.EnqueueOperation(new SetBlendModeOperation(filterID, filter.BlendMode));
            }

            foreach (var effectGroup in filter.Effects.Cast<EffectDTO>().ToList().GroupBy(p => p.EffectName))
            {
                if (_presetUpdateData.CopyProcessing == null) continue;

                var effectName = effectGroup.Key;
                var effectID   = _presetUpdateData.NumberGenerator.GetNextID();

                // The null-conditional passes a null image source when layer is null.
                _presetUpdateData.CopyProcessing.EnqueueOperation(new AddEffectOperation(((Layer)layer)?.ImageSource, filterID, effectID, effectName, null));

                effectGroup.ToList().ForEach(parameter =>
                {
                    // The clone is what SetEffectValue may modify; the original DTO is passed as
                    // the preset value it reads from.
                    SetEffectValue(filterID, effectID, (IEffectDTO)parameter.Clone(), parameter);
                });
            }

            if (filter.SubFilters != null)
            {
                filter.SubFilters.ForEach(x =>
                {
                    AddFilter(layer, x, filterID);
                });
            }
        }

        /// <summary>
        /// Works like AddFilter for the develop tree, except that effects come from the adjustment
        /// layer info for this layer's type and raw flag, and each parameter takes its value from
        /// the preset effect with the same ParamName, if any. Children recurse with isFirstChild
        /// left false, so only the top-level develop filter carries the first-child flag.
        /// </summary>
        private void AddDevelopFilter(ILayer layer, AdjustmentLayerInfo filter, List<IEffectDTO> presetEffects, uint parentID, bool isFirstChild = false)
        {
            if (_presetUpdateData.CopyProcessing == null) return;

            var filterID = _presetUpdateData.NumberGenerator.GetNextID();

            _presetUpdateData.CopyProcessing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, isFirstChild));

            foreach (var effectGroup in filter.GetEffects(layer.LayerType, layer.IsRaw).Cast<EffectDTO>().ToList().GroupBy(p => p.EffectName))
            {
                if (_presetUpdateData.CopyProcessing == null) continue;

                var effectName = effectGroup.Key;
                var effectID   = _presetUpdateData.NumberGenerator.GetNextID();

                _presetUpdateData.CopyProcessing.EnqueueOperation(new AddEffectOperation(((Layer)layer).ImageSource, filterID, effectID, effectName, null));

                effectGroup.ToList().ForEach(dto =>
                {
                    // Matching is by ParamName alone across all collected preset effects, so when
                    // two effects share a parameter name the first one collected is used.
                    SetEffectValue(filterID, effectID, (IEffectDTO)dto.Clone(), presetEffects.FirstOrDefault(x => x.ParamName == dto.ParamName));
                });

                // For lens correction the three switches are taken from the layer's own develop
                // parameters, not from the preset.
                SetDevelopParameters(layer, filterID, effectID, effectName);
            }

            filter.Child?.ForEach(x =>
            {
                AddDevelopFilter(layer, x, presetEffects, filterID);
            });
        }

        private void SetDevelopParameters(ILayer layer, uint filterID, uint effectID, string effectName)
        {
            if (effectName != "MIPLLensCorrectionEffect") return;

            SetDevelopParameterValue(filterID, effectID, "AutoLensCorrectionOn",  (float)layer.DevelopParameters.FixLensDistortion);
            SetDevelopParameterValue(filterID, effectID, "ChromaticAberrationOn", (float)layer.DevelopParameters.RemoveChromaticAberration);
            SetDevelopParameterValue(filterID, effectID, "DefringeOn",            (float)layer.DevelopParameters.Defringe);
        }

        private void SetDevelopParameterValue(uint filterID, uint effectID, string parameterName, float value)
        {
            _presetUpdateData.CopyProcessing.EnqueueOperation(new SetEffectParameterOperation(filterID, effectID, parameterName, value, false));
        }

        private bool IsFilterConsistNoRenderEffect(IFilterDTO filter)
        {
            // Grouping by name and testing the keys is equivalent to testing every effect's name.
            return filter.Effects.Cast<EffectDTO>().ToList().GroupBy(p => p.EffectName).Any(x => ListNoRenderEffects.Contains(x.Key));
        }

        /// <summary>
        /// Queues nothing unless the preset parameter exists and reports a change. Otherwise its
        /// value is copied onto parameter when they are different objects, the value from GetValue
        /// is queued, and optional data follows according to the parameter's type.
        /// </summary>
        private void SetEffectValue(uint filterID, uint effectID, IEffectDTO parameter, IEffectDTO presetParameter)
        {
            if (presetParameter == null) return;

            if (!((EffectDTO)presetParameter).IsEffectChanged()) return;

            if (parameter != presetParameter)
            {
                ((EffectDTO)parameter).Value = presetParameter.Value;
            }

            _presetUpdateData.CopyProcessing.EnqueueOperation(new SetEffectParameterOperation(filterID, effectID, parameter.ParamName, ((IEffectMIPL)parameter).GetValue(), false));

            switch (parameter.OptionalDataType)
            {
                case OptionalDataTypes.NamedString:
                    var strParam = presetParameter.OptionalData as string;
                    if (!string.IsNullOrEmpty(strParam) && File.Exists(strParam))
                    {
                        // For an existing file a sibling named with "_tumb.jpeg" is preferred when
                        // present. Example: textures/grain.png becomes textures/grain_tumb.jpeg if
                        // that file exists, otherwise the original path is sent.
                        var strParamReduce = Path.Combine(Path.GetDirectoryName(strParam), Path.GetFileNameWithoutExtension(strParam) + "_tumb.jpeg");
                        if (File.Exists(strParamReduce)) strParam = strParamReduce;
                    }
                    _presetUpdateData.CopyProcessing.EnqueueOperation(new SetOptionalDataParameterOperation(filterID, effectID, parameter.ParamName, strParam));
                    return;
                case OptionalDataTypes.ArrayReal:
                case OptionalDataTypes.OriginalString:
                    // These types pass the preset's optional data through unchanged.
                    _presetUpdateData.CopyProcessing.EnqueueOperation(new SetOptionalDataParameterOperation(filterID, effectID, parameter.ParamName, presetParameter.OptionalData));
                    return;
                default:
                    return;
            }
        }
    }
}
