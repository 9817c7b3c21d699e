/*
 * Turns a filters group into plist nodes. Each filter becomes a dictionary of its opacity, flags,
 * blend mode, type identifier, optional mask and an effects array. Sub-filters go through the same
 * routine recursively under SubLayersStates. Effects are grouped by name, and each parameter is
 * written with its value plus, depending on its optional data type, a named string, a texture
 * cache name or a list of reals. Masks and texture files are registered with the document's cache
 * manager while serializing, so the names written refer to entries it tracks.
 */
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Document;
using Common.Infrastructure.Common.Document;
using Common.Infrastructure.Enums;
using CyraTo;
using PListNet.Nodes;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.Models.Document
{
    internal class SerializeFiltersGroup
    {
        private IImageDocument _document;

        public SerializeFiltersGroup(IImageDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Filters are emitted in the order Filters enumerates them.
        /// </summary>
        public ArrayNode Serialize(IFiltersGroupDTO filtersGroup)
        {
            ArrayNode filterList = new ArrayNode();
            filtersGroup.Filters.ToList().ForEach(filter =>
            {
                DictionaryNode dictionaryNode = SerializeFilterDefault(filter);
                if (dictionaryNode != null)
                {
                    filterList.Add(dictionaryNode);
                }
            });
            return filterList;
        }

        /// <summary>
        /// Returns null rather than an empty array when SubFilters is null, so the caller leaves
        /// out the SubLayersStates key; an empty list still yields an empty array. Recursion
        /// through SerializeFilterDefault goes as deep as the sub-filter nesting.
        /// </summary>
        public ArrayNode SerializeSubFilters(IFilterDTO filter)
        {
            if (filter.SubFilters == null)
            {
                return null;
            }

            ArrayNode sufFilters = new ArrayNode();
            foreach (IFilterDTO subFilter in filter.SubFilters)
            {
                sufFilters.Add(SerializeFilterDefault(subFilter));
            }
            return sufFilters;
        }

        private DictionaryNode SerializeFilterDefault(IFilterDTO filter)
        {
            ArrayNode effects = new ArrayNode();
            // Every effect must implement IEffectMIPL or the cast throws. Effects sharing a name
            // become one entry: effects named A, A, B give two dictionaries, A with two parameters
            // and B with one.
            filter.Effects.GroupBy(x => ((IEffectMIPL)x).EffectName)
                .Select(o => SerializeEffects(o))
                .ToList()
                .ForEach(item => effects.Add(item));

            ArrayNode subFilters = SerializeSubFilters(filter);

            bool enabled = true;
            // Only LayerIsDisabled clears the flag; any other LayerEnabled value writes Enabled as
            // true.
            if (filter.LayerEnabled == LayerEnabledEnum.LayerIsDisabled)
            {
                enabled = false;
            }

            // The type identifier comes from the document's specific serializer and goes under
            // LayerIdentifier, while the Identifier key holds the filter's State.
            string identifier = _document.SerializeSpecific.SerializeFilterIdentifier(filter.FilterType);

            DictionaryNode dictionaryNode = new DictionaryNode
            {
                { "Amount", new RealNode(filter.Opacity)},
                { "Enabled", new BooleanNode(enabled)},
                { "Hidden", new BooleanNode(filter.IsHidden)},
                { "Identifier", new StringNode(filter.State.ToString())},
                { "MaskEnabled", new BooleanNode(true)},
                { "Name", new StringNode(filter.Name)},
                { "BlendModeIdentifier", new StringNode(filter.BlendMode.ToString())},
                { "BlendModeModified", new BooleanNode(filter.IsBlendModeChanged)},
                { "EffectsArray", effects},
                { "LayerIdentifier", new StringNode(identifier)}
            };

            StringNode mask = SerializeMask(filter);
            if (mask != null)
            {
                // HistoryMaskName is written only for filters that have a mask.
                dictionaryNode.Add("HistoryMaskName", mask);
            }

            if (subFilters != null)
            {
                dictionaryNode.Add("SubLayersStates", subFilters);
            }

            return dictionaryNode;
        }

        private StringNode SerializeMask(IFilterDTO filter)
        {
            if (filter.Mask == null)
            {
                return null;
            }
            // The mask is added to the document's resources, and the name the cache manager
            // returns is what goes into the plist.
            return new StringNode(_document.CacheManager.AddMaskToResources(filter.MaskState, filter.Mask));
        }

        private DictionaryNode SerializeEffects(IGrouping<string, IEffectDTO> effects)
        {
            string nameEffect = effects.Key;

            return new DictionaryNode
            {
                    { "Identifier", new StringNode(nameEffect)},
                    { "Parameters", SerializeParameter(effects)},
            };
        }

        private DictionaryNode SerializeParameter(IEnumerable<IEffectDTO> parameters)
        {
            DictionaryNode dictionaryNode = new DictionaryNode();
            foreach (IEffectDTO param in parameters)
            {

                IEffectMIPL effectMIPL = (IEffectMIPL)param;
                // The float from GetValue is widened to double for the RealNode.
                float value = effectMIPL.GetValue();
                DictionaryNode paramValue = SerializeParamValue(value, param.OptionalDataType, effectMIPL.OptionalData, param.OptionalDataInfo);
                if (paramValue != null)
                {
                    dictionaryNode.Add(param.ParamName, paramValue);
                }
            }
            return dictionaryNode;
        }

        private bool IsEffectChanged(IEffectDTO param)
        {
            return ((EffectDTO)param).IsEffectChanged();
        }

        private DictionaryNode SerializeParamValue(double value, OptionalDataTypes optionalDataType, object optionalData, object optionalDataInfo)
        {
            // The three listed types add an OptionalData entry; any other type writes only
            // OptionalDataType and Value. The type is stored as its integer enum value.
            switch (optionalDataType)
            {
                case OptionalDataTypes.NamedString:
                    return new DictionaryNode
                    {
                        { "OptionalData", SerializeNamedStringParameter(optionalData, optionalDataInfo)},
                        { "OptionalDataType", new IntegerNode((int)optionalDataType)},
                        { "Value", new RealNode(value)}
                    };
                // Texture data is a file path; LoadTexture registers it with the cache, and the
                // cache name is stored.
                case OptionalDataTypes.Texture:
                    return new DictionaryNode
                    {
                        { "OptionalData", new StringNode(LoadTexture(optionalData))},
                        { "OptionalDataType", new IntegerNode((int)optionalDataType)},
                        { "Value", new RealNode(value)}
                    };
                case OptionalDataTypes.ArrayReal:
                    return new DictionaryNode
                    {
                        { "OptionalData", GetArrayNodeFromArrayReal(optionalData)},
                        { "OptionalDataType", new IntegerNode((int)optionalDataType)},
                        { "Value", new RealNode(value)}
                    };
                default:
                    return new DictionaryNode
                    {
                        { "OptionalDataType", new IntegerNode((int)optionalDataType)},
                        { "Value", new RealNode(value)}
                    };
            }
        }

        /// <summary>
        /// Pairs the original file name from optionalDataInfo with the cache name of the file in
        /// optionalData; a non-string info value gives a null string.
        /// </summary>
        private DictionaryNode SerializeNamedStringParameter(object optionalData, object optionalDataInfo)
        {
            return new DictionaryNode
            {
                { "MPParameterOptionalDataOrigFileNameKey", new StringNode(optionalDataInfo as string)},
                { "MPParameterOptionalDataPathKey", new StringNode(LoadTexture(optionalData))}
            };
        }

        /// <summary>
        /// A non-empty path is added to the cache manager's temporary collection; the serialized
        /// cache name is requested whatever the input, with null when optionalData is not a string.
        /// </summary>
        private string LoadTexture(object optionalData)
        {
            string data = optionalData as string;
            if (!string.IsNullOrEmpty(data))
            {
                _document.CacheManager.AddFileToTemporaryCollection(data);
            }
            return _document.CacheManager.SerializeCacheName(data);
        }

        private ArrayNode GetArrayNodeFromArrayReal(object arrayReal)
        {
            ArrayNode arrayNode = new ArrayNode();
            // Anything other than a List<float>, including null, yields an empty array; for
            // example [0.5, 2] gives two RealNodes, 0.5 and 2.
            List<float> arrayData = arrayReal as List<float>;
            if (arrayData == null)
            {
                return arrayNode;
            }

            foreach (float data in arrayData)
            {
                arrayNode.Add(new RealNode(data));
            }
            return arrayNode;
        }
    }
}
