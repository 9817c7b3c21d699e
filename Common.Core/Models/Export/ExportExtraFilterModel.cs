/*
 * Turns a filter name and a list of named parameter values into a filter description, then into
 * queued processing operations. CreateFilter looks the filter up in AppStorages.FiltersInfo,
 * copies its single-filter-layer effect parameters and fills in their values.
 * AddFilterToProcessing takes that result and queues a filter layer under parentID, an optional
 * blend mode, one effect per effect name, and each changed parameter. New IDs come from the
 * injected number generator.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.MiplModels;
using Common.Core.Operations.Layers;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;

namespace Common.Core.Models.Export
{
    internal class ExportExtraFilterModel
    {
        /// <summary>
        /// Each AddFilterToProcessing call draws one ID for the filter layer plus one per distinct
        /// effect name, so a filter with two effects uses three IDs.
        /// </summary>
        private INumberGeneratorService _numberGenerator;

        public ExportExtraFilterModel(INumberGeneratorService numberGenerator)
        {
            this._numberGenerator = numberGenerator;
        }

        /// <summary>
        /// Returns null when no values are given or the filter is unknown. Parameters missing from
        /// effectParamsValues are set to 0.
        /// </summary>
        internal IFilterDTO CreateFilter(string filterName, List<KeyValuePair<string, double>> effectParamsValues)
        {
            if (effectParamsValues == null)
            {
                return null;
            }
            AdjustmentLayerInfo layerInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfoByFilterName(filterName);
            if (layerInfo == null)
            {
                return null;
            }
            FilterDTO filter = new FilterDTO(layerInfo.Identifier.ToFilterNamesEnum(), layerInfo.Name, 0u, 0u);
            List<EffectDTO> originalEffectsDTO = layerInfo.GetEffects(LayerTypeEnum.SingleFilterLayer);
            // The effect list is rebuilt grouped by effect name, in order of each name's first
            // appearance: A.p1, B.q1, A.p2 comes back as A.p1, A.p2, B.q1.
            filter.Effects = this.GetEffects(originalEffectsDTO, effectParamsValues);
            return filter;
        }

        internal void AddFilterToProcessing(IProcessing processing, ILayer layer, IFilterDTO filter, uint parentID)
        {
            if (filter == null)
            {
                return;
            }
            if (processing == null)
            {
                return;
            }
            // The filter layer has to exist before the blend mode and effects that refer to
            // filterID are queued.
            uint filterID = this._numberGenerator.GetNextID();
            processing.EnqueueOperation(new AddFilterLayerOperation(parentID, filterID, false));
            // A blend mode left at its default value is not sent, so the layer keeps whatever mode
            // it starts with.
            if (filter.BlendMode != default(CyraTo.BlendModeEnum))
            {
                processing.EnqueueOperation(new SetBlendModeOperation(filterID, filter.BlendMode));
            }
            // One effect is added per effect name, and all of that effect's parameters go under
            // the same effectID.
            var effectDTOs = 
	            from p in filter.Effects.Cast<EffectDTO>().ToList()
                group p by p.EffectName into x
                select x;
            foreach (var group in effectDTOs)
            {
                string effectName = group.Key;
                uint effectID = this._numberGenerator.GetNextID();
                // The layer must be a Layer, because its ImageSource is read through a cast.
                processing?.EnqueueOperation(new AddEffectOperation(((Layer)layer).ImageSource, filterID, effectID, effectName));
                group.ToList().ForEach(delegate(EffectDTO parameter)
                {
                    // The clone and the original are different objects, so SetEffectValue copies
                    // the value into the clone and queues the clone rather than the filter's own
                    // parameter.
                    this.SetEffectValue(processing, filterID, effectID, (IEffectDTO)parameter.Clone(), parameter);
                });
            }
        }

        private List<IEffectDTO> GetEffects(List<EffectDTO> effectsDTO, List<KeyValuePair<string, double>> effectParamsValues)
        {
            List<IEffectDTO> effectParameters = new List<IEffectDTO>();
            var groupedEffects = from p in effectsDTO
                group p by p.EffectName into x
                select x;
            foreach (var group in groupedEffects)
            {
                string effectName = group.Key;
                CommonWrapper.GetEffectParameters(effectName);
                foreach (EffectDTO effectDto in @group)
                {
                    EffectDTO newItem = (EffectDTO)effectDto.Clone();
                    // When no pair matches, FirstOrDefault returns the default pair, whose Value
                    // is 0. When the same name appears more than once, the first pair wins.
                    KeyValuePair<string, double> matchedParam = effectParamsValues.FirstOrDefault((KeyValuePair<string, double> x) => x.Key == newItem.ParamName);
                    this.SetEffectDTOValue(newItem, matchedParam.Value);
                    effectParameters.Add(newItem);
                }
            }
            return effectParameters;
        }

        private void SetEffectDTOValue(EffectDTO parameter, double value)
        {
            parameter.Value = value;
        }

        /// <summary>
        /// Unchanged parameters are not sent. When parameter and newParameter are different
        /// objects, the new value is copied into the clone before it is queued.
        /// </summary>
        private void SetEffectValue(IProcessing processing, uint filterID, uint effectID, IEffectDTO parameter, IEffectDTO newParameter)
        {
            if (newParameter == null)
            {
                return;
            }
            // Parameters for which IsEffectChanged is false queue nothing, not even their optional
            // data.
            if (!((EffectDTO)newParameter).IsEffectChanged())
            {
                return;
            }
            if (parameter != newParameter)
            {
                ((EffectDTO)parameter).Value = newParameter.Value;
            }
            processing.EnqueueOperation(new SetEffectParameterOperation(filterID, effectID, parameter.ParamName, ((IEffectMIPL)parameter).GetValue()));
            // Only these types carry optional data, which is sent after the main value.
            switch (parameter.OptionalDataType)
            {
                case OptionalDataTypes.Style:
                case OptionalDataTypes.PreserveHSL:
                case OptionalDataTypes.PreserveLumaColor:
                    // The optional data is read from newParameter, because only Value was copied
                    // into the clone.
                    processing.EnqueueOperation(new SetOptionalDataParameterOperation(filterID, effectID, parameter.ParamName, newParameter.OptionalData));
                    break;
            }
        }
    }
}
