/*
 * Builds a filters-group DTO for one layer from a history-step property-list dictionary.
 * ParseFiltersGroup drives the walk: ParseFilters reads the "SubLayersStates" array, ParseFilter
 * maps each entry's identifier to a registered AdjustmentLayerInfo, and ParseDefaultFilter fills a
 * FilterDTO from that info and from the node. The node supplies the filter's flags, its mask and
 * its effect parameters, and ParseSubFilters builds its child filters. The info's effect list for
 * the layer's type and raw flag decides which effects exist, so an effect missing from the node
 * keeps the info's defaults. After the group is built, three lens-correction effects of the
 * format-layer filter are copied into the layer's develop parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Containers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Storages;
using Common.Infrastructure;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using CyraTo;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Document
{
    using Filters = Common.Infrastructure.Enums.Filters;
    /// <summary>
    /// File for filters deserialization
    /// </summary>
    internal class DeserializeFiltersGroup
    {
        // Managers
        private CacheManager _cacheManager;

        // Document
        private IImageDocument _document;

        /// <summary>
        /// The document's cache manager is taken once, here, and every mask and optional-data file
        /// this instance resolves goes through it.
        /// </summary>
        internal DeserializeFiltersGroup(IImageDocument document)
        {
            _document = document;
            _cacheManager = _document.CacheManager;
        }

        /// <summary>
        /// Created filters group DTO from history step 
        /// </summary>
        /// <param name="node">History node</param>
        internal IFiltersGroupDTO ParseFiltersGroup(DictionaryNode node, ILayer layer)
        {
            FiltersGroupDTO groupLayer = new FiltersGroupDTO();
            groupLayer.Amount = layer.FiltersAmount;
            // The group identifier is always "User", whatever the node holds.
            groupLayer.GroupIdentifier = "User";
            // Filters can come back null when the node has no "SubLayersStates" array, and
            // SetLayerDevelopParameters allows for that.
            groupLayer.Filters = ParseFilters(node, layer);
            
            // If the preset UUID is missing or empty, a new random GUID takes its place, so every
            // group leaves here with a non-empty Uuid.
            groupLayer.Uuid = PListParseHelper.GetValueStringNode(node, "PresetUUID");
            if (string.IsNullOrEmpty(groupLayer.Uuid))
                groupLayer.Uuid = Guid.NewGuid().ToString();

            // The "EffectsAmount" read here replaces the layer amount assigned at the top of the
            // method.
            groupLayer.Amount = PListParseHelper.GetValueRealNode(node, "EffectsAmount");
            // This runs last because it reads the parsed filters, and it writes into the layer's
            // develop parameters as part of parsing.
            SetLayerDevelopParameters(layer, groupLayer);
            return groupLayer;
        }

        /// <summary>
        /// Set filter mask from documents resources
        /// </summary>
        /// <param name="node">Filter history node</param>
        /// <param name="filter">Filter</param>
        protected void SetFilterMask(DictionaryNode node, FilterDTO filter)
        {
            // A mask is optional; without a "HistoryMaskName" entry the filter keeps the mask it
            // was constructed with.
            string maskPath = PListParseHelper.GetValueStringNode(node,
                "HistoryMaskName");
            if (string.IsNullOrEmpty(maskPath))
                return;

            // The stored name is resolved against the document's resources through the cache
            // manager, and the returned bytes become the filter mask.
            List<byte> mask = _cacheManager.GetMaskFromResources(maskPath);
            filter.Mask = mask;
        }

        /// <summary>
        /// Create filters collection from history step
        /// </summary>
        /// <param name="rootNode">History node</param>
        private List<IFilterDTO> ParseFilters(DictionaryNode rootNode, ILayer layer)
        {
            List<IFilterDTO> filters = new List<IFilterDTO>();
            // Without a "SubLayersStates" array this returns null rather than an empty list, so
            // callers must handle both.
            ArrayNode filtersNodes = PListParseHelper.GetArrayNode(rootNode, "SubLayersStates");
            if (filtersNodes == null)
                return null;

            foreach (PNode filterNode in filtersNodes)
            {
                // Entries whose identifier is missing or not registered come back null and are
                // dropped, so the result can be shorter than the array.
                IFilterDTO filter = ParseFilter(filterNode as DictionaryNode, layer);
                if (filter != null)
                {
                    filters.Add(filter);
                }
            }
            return filters;
        }

        /// <summary>
        /// Create filter from history step
        /// </summary>
        /// <param name="filterNode">History node</param>
        private IFilterDTO ParseFilter(DictionaryNode filterNode, ILayer layer)
        {
            string filterIdentifier = PListParseHelper.GetValueStringNode(
                filterNode, "LayerIdentifier");

            if (string.IsNullOrEmpty(filterIdentifier))
                return null;

            // The stored identifier is first translated by the document's deserialize specifics,
            // then turned into the canonical filter name that keys the registered filter infos.
            filterIdentifier = FilterNamesCollection.ToString(_document.DeserializeSpecific.DeserializeFilterIdentifier(filterIdentifier));
            AdjustmentLayerInfo adjustmentLayerInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(filterIdentifier);
            // An identifier with no registered info yields no filter at all.
            if (adjustmentLayerInfo == null)
                return null;

            return ParseDefaultFilter(adjustmentLayerInfo, filterNode, layer);
        }

        /// <summary>
        /// Create filter from filter info and history node
        /// </summary>
        /// <param name="filterInfo">Filter info</param>
        /// <param name="filterNode">History node</param>
        private IFilterDTO ParseDefaultFilter(AdjustmentLayerInfo filterInfo, DictionaryNode filterNode, ILayer layer)
        {
            // The filter's type and name come from the registered info, not from the node.
            FilterDTO filter = new FilterDTO(filterInfo.FilterType, filterInfo.Name, 0, 0, false);
            // SetFilterValues does nothing for a null node; ParseSubFilters passes a null node
            // when a child has no matching entry.
            SetFilterValues(filterNode, filter);
            SetFilterMask(filterNode, filter);

            List<IEffectDTO> effects = new List<IEffectDTO>();
            ArrayNode effectsArray = PListParseHelper.GetArrayNode(filterNode, "EffectsArray");
            // The expected effects are the info's list for this layer's type and raw flag.
            // Iterating that list, not the node's "EffectsArray", fixes both which effects exist
            // and their order.
            List<EffectDTO> effectDTO = filterInfo.GetEffects(layer.LayerType, layer.IsRaw).Cast<EffectDTO>().ToList();
            foreach (EffectDTO effect in effectDTO)
            {
                DictionaryNode nodeParam = null;
                // An effect is matched by its EffectName against each entry's "Identifier", then
                // its value dictionary is taken from "Parameters" under ParamName. If any step
                // finds nothing, nodeParam stays null and ParseEffect falls back to the template.
                DictionaryNode effectNode = PListParseHelper.SelectNodeFromArray(effectsArray, "Identifier", effect.EffectName);
                if (effectNode != null)
                {
                    DictionaryNode parameterNode = PListParseHelper.GetDictionaryNode(effectNode, "Parameters");
                    nodeParam = PListParseHelper.GetDictionaryNode(parameterNode, effect.ParamName);
                }
                effects.Add(ParseEffect(effect, nodeParam));
            }

            // Children are read from this same node's "SubLayersStates" array, so nested filters
            // share the layout of the top-level list.
            filter.SubFilters = ParseSubFilters(filterInfo.Child, filterNode, layer);

            filter.Effects = effects;
            return filter;
        }

        /// <summary>
        /// Create subfilters collection from filter info and history node
        /// </summary>
        /// <param name="subFilters">Subfilters info</param>
        /// <param name="nodeFilter">History node</param>
        private List<IFilterDTO> ParseSubFilters(List<AdjustmentLayerInfo> subFilters, DictionaryNode nodeFilter, ILayer layer)
        {
            List<IFilterDTO> filters = new List<IFilterDTO>();
            // Returns null when the node has no "SubLayersStates" array, even if the info lists
            // children.
            ArrayNode subarray = PListParseHelper.GetArrayNode(nodeFilter, "SubLayersStates");
            if (subarray == null)
                return null;

            // The child infos, not the node, decide which children are built and in what order. A
            // child with no entry whose "LayerIdentifier" matches its Identifier is still built,
            // with a null node.
            foreach (AdjustmentLayerInfo subFilter in subFilters)
            {
                DictionaryNode node = PListParseHelper.SelectNodeFromArray(subarray, "LayerIdentifier", subFilter.Identifier);
                filters.Add(ParseDefaultFilter(subFilter, node, layer));
            }
            return filters;
        }

        /// <summary>
        /// Set filter values from history node and filter info
        /// </summary>
        /// <param name="filterNode">History node</param>
        /// <param name="filter">Filter</param>
        private void SetFilterValues(DictionaryNode filterNode, FilterDTO filter)
        {
            // A null node leaves the filter as constructed.
            if (filterNode == null)
                return;
            // Only the cased keys are applied; any other key falls to the default case and is
            // ignored.
            foreach (KeyValuePair<string, PNode> node in filterNode)
            {
                string nodeName = node.Key;
                switch (nodeName)
                {
                    case "Name":
                        string name = (node.Value as StringNode).Value;
                        break;
                    case "Enabled":
                        bool enable = (node.Value as BooleanNode).Value;
                        // "Enabled" true maps to Visible and false to Invisible, and the property
                        // is written only when it differs.
                        if (enable && filter.LayerEnabled != LayerEnabledEnum.Visible)
                        {
                            filter.LayerEnabled = LayerEnabledEnum.Visible;
                        }
                        if (!enable && filter.LayerEnabled != LayerEnabledEnum.Invisible)
                        {
                            filter.LayerEnabled = LayerEnabledEnum.Invisible;
                        }
                        break;
                    case "Hidden":
                        bool hidden = (node.Value as BooleanNode).Value;
                        filter.SetIsHiddenFilter(hidden);
                        break;
                    case "Amount":
                        // The node's "Amount" is this filter's opacity, not the group amount.
                        double opacity = (node.Value as RealNode).Value;
                        filter.Opacity = opacity;
                        break;
                    case "BlendModeIdentifier":
                        BlendModeEnum identifier;
                        // An identifier that does not parse as a BlendModeEnum name leaves the
                        // filter's blend mode unchanged.
                        if (!BlendModeEnum.TryParse(((StringNode)node.Value).Value, out identifier)) break;
                        filter.BlendMode = identifier;
                        break;
                    case "BlendModeModified":
                        bool modified = (node.Value as BooleanNode).Value;
                        filter.IsBlendModeChanged = modified;
                        break;

                    default:

                        break;
                }
            }
        }

        /// <summary>
        /// Create effect from history node and select OptionalDataType
        /// </summary>
        /// <param name="effectDTO">Effect DTO</param>
        /// <param name="parameterNode">History node</param>
        private IEffectDTO ParseEffect(EffectDTO effectDTO, DictionaryNode parameterNode)
        {
            // The values set below go to this copy, so the registered effect template passed in is
            // not modified here.
            EffectDTO dtoCopy = (EffectDTO)effectDTO.Clone();

            OptionalDataTypes dataType = dtoCopy.OptionalDataType;

            if (parameterNode != null)
            {
                // The stored type is read as a long and narrowed to the enum; with a null node the
                // template's type stays in place.
                dataType = (OptionalDataTypes)(int)PListParseHelper.GetValueLongNode(parameterNode, "OptionalDataType");
            }

            // When the stored type differs from the template's, the copy is returned without
            // reading any stored value or optional data. For example, a template of type MaskFile
            // meeting a node that says AlgorithmType keeps the template's contents.
            if (dataType != dtoCopy.OptionalDataType)
            {
                return dtoCopy;
            }

            // All three parses below receive the template's optional-data type, which at this
            // point equals the stored one.
            dtoCopy.Value = ParseValue(parameterNode, effectDTO);
            dtoCopy.OptionalData = ParseOptionalData(dtoCopy.OptionalDataType, parameterNode, effectDTO.OptionalData);
            dtoCopy.OptionalDataInfo = ParseOptionalDataInfo(dtoCopy.OptionalDataType, parameterNode);

            dtoCopy.ConverterToMipl = effectDTO.ConverterToMipl;
            dtoCopy.ConverterToModel = effectDTO.ConverterToModel;
            return dtoCopy;
        }

        /// <summary>
        /// Get value from history node
        /// </summary>
        /// <param name="parameterNode">History node</param>
        /// <param name="effectDTO">Effect DTO</param>
        private double ParseValue(DictionaryNode parameterNode, EffectDTO effectDTO)
        {
            // With no stored parameters, the effect takes the template's Default.
            if (parameterNode == null)
            {
                return effectDTO.Default;
            }
            double fvalue = PListParseHelper.GetValueRealNode(parameterNode, "Value");

            // A stored value is used only through ConverterToModel, which receives it narrowed to
            // float together with the template. Without a converter, the stored value is dropped
            // and Default is returned.
            if (effectDTO.ConverterToModel != null)
            {
                return effectDTO.ConverterToModel((float)fvalue, effectDTO);
            }
            return effectDTO.Default;
        }

        /// <summary>
        /// Get OptionalDataInfo from history node
        /// </summary>
        /// <param name="optionalDataType">Optional data type</param>
        /// <param name="parameterNode">History node</param>
        private object ParseOptionalDataInfo(OptionalDataTypes optionalDataType, DictionaryNode parameterNode)
        {
            // Only CurvesTypeLumWithMaskFile carries extra info: the original file name under
            // "OptionalData" then "MPParameterOptionalDataOrigFileNameKey". Every other type, or a
            // null node, gives null.
            if (parameterNode == null)
            {
                return null;
            }
            switch (optionalDataType)
            {
                case OptionalDataTypes.CurvesTypeLumWithMaskFile:
                    DictionaryNode dictNode = PListParseHelper.GetDictionaryNode(parameterNode, "OptionalData");
                    return dictNode != null 
                        ? PListParseHelper.GetValueStringNode(dictNode, "MPParameterOptionalDataOrigFileNameKey") 
                        : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Get OptionalData from history node
        /// </summary>
        /// <param name="optionalDataType">Optional data type</param>
        /// <param name="parameterNode">History node</param>
        /// <param name="miplOptionalData">OptionalData from effect DTO</param>
        private object ParseOptionalData(OptionalDataTypes optionalDataType, DictionaryNode parameterNode, object miplOptionalData)
        {
            // Without stored parameters, the template's optional data is kept.
            if (parameterNode == null)
            {
                return miplOptionalData;
            }
            ArrayNode arrNode;
            DictionaryNode dictNode;
            string fileName;
            switch (optionalDataType)
            {
                // AlgorithmType stores a list of reals in an "OptionalData" array; if that array
                // is absent, the template data stays.
                case OptionalDataTypes.AlgorithmType:
                    arrNode = PListParseHelper.GetArrayNode(parameterNode, "OptionalData");
                    return arrNode != null 
                        ? PListParseHelper.GetListRealNode(arrNode, "OptionalData") 
                        : miplOptionalData;
                // MaskFile stores a file name directly under "OptionalData", and that name is
                // resolved to a file through the cache. An empty name keeps the template data.
                case OptionalDataTypes.MaskFile:
                    fileName = PListParseHelper.GetValueStringNode(parameterNode, "OptionalData");
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        return _cacheManager.GetFileFromCache(fileName);
                    }
                    return miplOptionalData;
                // CurvesTypeLumWithMaskFile keeps the path one level deeper, under
                // "MPParameterOptionalDataPathKey" in the "OptionalData" dictionary.
                case OptionalDataTypes.CurvesTypeLumWithMaskFile:
                    dictNode = PListParseHelper.GetDictionaryNode(parameterNode, "OptionalData");
                    if (dictNode != null)
                    {
                        fileName = PListParseHelper.GetValueStringNode(dictNode, "MPParameterOptionalDataPathKey");

                        if (!string.IsNullOrEmpty(fileName))
                        {
                            return _cacheManager.GetFileFromCache(fileName);
                        }
                    }
                    return miplOptionalData;
                default:
                    return miplOptionalData;
            }
        }

        /// <summary>
        /// Copies the auto lens correction, chromatic aberration and defringe switches from the
        /// parsed format-layer filter into the layer's develop parameters.
        /// </summary>
        private void SetLayerDevelopParameters(ILayer layer, FiltersGroupDTO filtersGroup)
        {

            // Only the first filter of type FormatLayer is examined, and the null-conditional
            // covers a group whose Filters is null.
            var developFilter = filtersGroup.Filters?.FirstOrDefault(x => x.FilterType == Filters.FormatLayer);
            IEffectDTO fixDistortion = null;
            IEffectDTO removeChromatic = null;
            IEffectDTO defringe = null;

            if (developFilter != null && developFilter.SubFilters != null)
            {
                // Each pass replaces all three lookups with that child's results. So the values
                // kept come from the child where the loop stops: the first child holding all
                // three, or otherwise the last child.
                foreach (var item in developFilter.SubFilters)
                {
                    fixDistortion = item.Effects.FirstOrDefault(y => y.ParamName == "AutoLensCorrectionOn");
                    removeChromatic = item.Effects.FirstOrDefault(y => y.ParamName == "ChromaticAberrationOn");
                    defringe = item.Effects.FirstOrDefault(y => y.ParamName == "DefringeOn");

                    if (fixDistortion != null && removeChromatic != null && defringe != null)
                        break;
                }

                // A switch that was not found leaves the layer's current develop value in place.
                if (fixDistortion != null)
                    layer.DevelopParameters.FixLensDistortion = fixDistortion.Value;

                if (removeChromatic != null)
                    layer.DevelopParameters.RemoveChromaticAberration = removeChromatic.Value;

                if (defringe != null)
                    layer.DevelopParameters.Defringe = defringe.Value;
            }
        }
    }
}
