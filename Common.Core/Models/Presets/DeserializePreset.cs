/*
 * Builds a filters-group DTO from a parsed property-list dictionary that describes one preset.
 * GetPreset stores the preset folder and the CachedResources pairs in static fields. It then walks
 * AdjustmentLayers and looks up the application's stored adjustment-layer info for each layer.
 * Every default effect of that info is cloned and overwritten with the matching values from the
 * layer's Effects array. Optional data that names a file is resolved to a path inside the preset
 * folder, with the resource pairs as a fallback. Because the folder and resource list are static
 * and reset by each GetPreset call, two presets parsed at the same time share them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Infrastructure;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using CyraTo;
using Nodes = PListNet.Nodes;

namespace Common.Core.Models.Presets
{
    using Filters = Common.Infrastructure.Enums.Filters;
    internal static class DeserializePreset
    {
        /// <summary>
        /// Preset folder of the current GetPreset call; ParseFileName and IsInsidePresetFolder
        /// resolve relative paths against it.
        /// </summary>
        private static string _pathToPreset;
        /// <summary>
        /// Pairs read from the CachedResources dictionary of the current preset, or null when the
        /// preset has none; ParseFileName searches it when a direct path fails.
        /// </summary>
        private static List<Tuple<string, string>> _listResources;
        #region interface
        /// <summary>
        /// Get preset
        /// </summary>
        /// <param name="rootNode">Root node</param>
        /// <param name="pathToPreset">Path to preset folder</param>
        /// <param name="presetName">Name of preset file</param>
        /// <param name="idGroup">Id of preset group</param>
        internal static IFiltersGroupDTO GetPreset(Nodes.DictionaryNode rootNode, string pathToPreset, string presetName, int idGroup)
        {
            // Set before any parsing, because effect parsing reads it while resolving image paths.
            _pathToPreset = pathToPreset;
            FiltersGroupDTO preset;
            try
            {
                preset = new FiltersGroupDTO();
                preset.Name = presetName;
                // Loaded before ParseFilters so ParseFileName can fall back on it; it replaces
                // whatever list the previous preset left, including with null.
                _listResources = GetCachedResources(rootNode);
                preset.GroupIdentifier = rootNode.GetValueStringNode("group_identifier");
                // A group identifier of Custom is stored as User; any other value is kept as read.
                if (preset.GroupIdentifier == "Custom")
                    preset.GroupIdentifier = "User";
                // The long is narrowed to a byte, so only values from 0 to 255 are kept unchanged.
                preset.Priority = (byte)rootNode.GetValueLongNode("priority");
                preset.Filters = ParseFilters(rootNode);
                // IDs come from a static counter, so each parsed preset gets the next number
                // whatever its content.
                preset.ID = GetIdPreset(preset);
                preset.IdGroup = idGroup;
                preset.Uuid = rootNode.GetValueStringNode("uuid"); ;
                preset.Amount = 1;
            }
            catch (Exception e)
            {
                // Any exception raised while reading the nodes is wrapped into one exception that
                // carries the original as its inner exception.
                throw new Exception("File of preset not parse", e);
            }

            return preset;
        }

        /// <summary>
        /// Gets the cached resources.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        internal static List<Tuple<string, string>> GetCachedResources(Nodes.DictionaryNode rootNode)
        {
            Nodes.DictionaryNode resourcesNode = rootNode.GetDictionaryNode("CachedResources");
            // A preset without a CachedResources dictionary yields null rather than an empty list;
            // ParseFileName reads the list with null-conditional access.
            if (resourcesNode == null)
            {
                return null;
            }

            List<Tuple<string, string>> resourceNames = new List<Tuple<string, string>>();
            foreach (var r in resourcesNode)
            {
                // Item1 is the key, which ParseFileName compares with the path written in effect
                // data; Item2 is the resource path. A value that is not a StringNode makes the
                // cast null, and reading Value then throws.
                resourceNames.Add(new Tuple<string, string>(r.Key, (r.Value as Nodes.StringNode).Value));
            }

            return resourceNames;
        }

        /// <summary>
        /// Get filters
        /// </summary>
        /// <param name="rootNode">Root node</param>
        internal static List<IFilterDTO> ParseFilters(Nodes.DictionaryNode rootNode)
        {
            List<IFilterDTO> list = new List<IFilterDTO>();
            // Layers are parsed in array order, so the result keeps the preset's layer order.
            Nodes.ArrayNode fillters = rootNode.GetArrayNode("AdjustmentLayers");
            foreach (var f in fillters)
            {
                Nodes.DictionaryNode filter = f as Nodes.DictionaryNode;
                list.Add(ParseFilter(filter));
            }
            return list;
        }

        private static IFilterDTO ParseFilter(Nodes.DictionaryNode filterNode)
        {
            string filterIdentifier = filterNode.GetValueStringNode("Identifier");
            // Only for ApplicationIDEnum.DM is the identifier normalised: it is mapped to the
            // Filters enum, remapped, and turned back into its name before the lookup.
            if (ApplicationHelper.Instance.ApplicationID == ApplicationIDEnum.DM)
            {
                filterIdentifier = FilterNamesCollection.ToString(DeserializeFilterIdentifier(filterIdentifier));
            }

            return ParseDefaultFilter(filterIdentifier, filterNode);
        }

        private static Filters DeserializeFilterIdentifier(string filterIdentifier)
        {
            Filters filter = FilterNamesCollection.ToFilterNamesEnum(filterIdentifier);
            // NaturalColorRestoration is read as RestoreNaturalColor; every other enum value
            // passes through unchanged.
            if (filter == Filters.NaturalColorRestoration)
                return Filters.RestoreNaturalColor;
            return filter;
        }

        private static IFilterDTO ParseDefaultFilter(string filterIdentifier, Nodes.DictionaryNode filterNode)
        {
            // The stored info supplies the list of effects. The preset only overrides values, so
            // an effect the preset omits keeps its defaults, and preset effects the info does not
            // list are ignored.
            AdjustmentLayerInfo defaultFilter = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(filterIdentifier);
            FilterDTO filter = new FilterDTO(FilterNamesCollection.ToFilterNamesEnum(defaultFilter.Identifier), defaultFilter?.Name ?? string.Empty);

            List<IEffectDTO> effects = new List<IEffectDTO>();
            filter.BlendMode = ParseBlendMode(filterNode);
            Nodes.ArrayNode parameters = filterNode.GetArrayNode("Effects");
            var defaultEffects = defaultFilter.GetEffects(LayerTypeEnum.AdjustmentLayer, false).Cast<EffectDTO>().ToList();
            foreach (var defaultEffect in defaultEffects)
            {
                Nodes.DictionaryNode parameter = null;
                // Finds the preset effect whose Identifier equals the default effect's name.
                Nodes.DictionaryNode parameterNode = parameters.SelectNodeFromArray("Identifier", defaultEffect.EffectName);
                // A default MIPLStructureHDREffect falls back to a preset entry named
                // MIPLStructureEffect when no HDR entry exists.
                if (parameterNode == null && defaultEffect.EffectName == "MIPLStructureHDREffect")
                {
                    parameterNode = parameters.SelectNodeFromArray("Identifier", "MIPLStructureEffect");
                }
                if (parameterNode != null)
                {
                    // Takes the single parameter keyed by the default effect's ParamName. It stays
                    // null when the effect is absent, and ParseEffect then returns the default
                    // values.
                    parameter = parameterNode.GetDictionaryNode("Parameters").GetDictionaryNode(defaultEffect.ParamName);
                }
                effects.Add(ParseEffect(defaultEffect, parameter));
            }
            // Sublayers go back through ParseFilter, so nested layers get the same identifier
            // handling and effect merge at any depth.
            filter.SubFilters = ParseSubLayers(filterNode);
            filter.Effects = effects;
            return filter;
        }

        private static BlendModeEnum ParseBlendMode(Nodes.DictionaryNode filterNode)
        {
            // A missing or empty BlendModeIdentifier gives BMNormal. So does any text Enum.Parse
            // rejects, because the exception is swallowed; matching is case-sensitive.
            try
            {
                string BlendMode = filterNode.GetValueStringNode("BlendModeIdentifier");
                if (string.IsNullOrEmpty(BlendMode))
                {
                    return BlendModeEnum.BMNormal;
                }
                return (BlendModeEnum)Enum.Parse(typeof(BlendModeEnum), BlendMode);
            }
            catch
            {
                return BlendModeEnum.BMNormal;
            }
        }

        private static List<IFilterDTO> ParseSubLayers(Nodes.DictionaryNode filterNode)
        {
            Nodes.DictionaryNode subLayersNode = filterNode.GetDictionaryNode("Sublayers");
            if (subLayersNode == null)
            {
                // Returns null, not an empty list, when the layer has no Sublayers dictionary.
                return null;
            }
            Nodes.ArrayNode subLayers = subLayersNode.GetArrayNode("AdjustmentLayers");
            var list = new List<IFilterDTO>();
            foreach (var l in subLayers)
            {
                list.Add(ParseFilter(l as Nodes.DictionaryNode));
            }
            return list;
        }

        /// <summary>
        /// Searches the arrays in order and returns the named parameter of the first effect whose
        /// Identifier matches, or null when none matches.
        /// </summary>
        private static Nodes.DictionaryNode SearchNodeInList(List<Nodes.ArrayNode> arrayNode, string MiplEffectName, string MiplParamName)
        {
            foreach (var parameters in arrayNode)
            {
                Nodes.DictionaryNode dict = parameters.SelectNodeFromArray("Identifier", MiplEffectName);
                if (dict != null)
                {
                    return dict.GetDictionaryNode("Parameters").GetDictionaryNode(MiplParamName);
                }
            }
            return null;
        }

        /// <summary>
        /// Parses the effect.
        /// </summary>
        /// <param name="defaultEffect">The default effect.</param>
        /// <param name="parameterNode">The parameter node.</param>
        private static IEffectDTO ParseEffect(EffectDTO defaultEffect, Nodes.DictionaryNode parameterNode)
        {
            // Values are written into a clone rather than into the default effect instance.
            EffectDTO effect = (EffectDTO)defaultEffect.Clone();
            OptionalDataTypes optionalDataType = effect.OptionalDataType;
            if (parameterNode != null)
            {
                // The preset's OptionalDataType is read only to be compared with the default's
                // below.
                optionalDataType = (OptionalDataTypes)parameterNode.GetValueLongNode("OptionalDataType");
            }

            if (optionalDataType != effect.OptionalDataType)
            {//比如 ColorToEdit == "C6C6F0A5-0947-11D7-A98E-0050E48337F6" （RGB） ，但当前plist中合并的效果为gray
                // On a type mismatch the clone returns with every default value untouched, and no
                // preset data is read.
                return effect;
            }

            effect.Value = ParseValue(parameterNode, defaultEffect);
            effect.OptionalDataInfo = ParseOptionalDataInfo(effect.OptionalDataType, parameterNode);
            effect.OptionalData = ParseOptionalData(effect.OptionalDataType, parameterNode, defaultEffect.OptionalData);

            effect.ConverterToMipl = defaultEffect.ConverterToMipl;
            effect.ConverterToModel = defaultEffect.ConverterToModel;
            // Effects flagged IsNonLinearForRaw lose the flag and both converters in the returned
            // copy, after ConverterToModel has already produced the value.
            if (effect.IsNonLinearForRaw)
            {
                effect.IsNonLinearForRaw = false;
                effect.ConverterToMipl = null;
                effect.ConverterToModel = null;
            }

            return effect;
        }

        /// <summary>
        /// Parses the value.
        /// </summary>
        /// <param name="parameterNode">The parameter node.</param>
        /// <param name="effectDTO">The effect dto.</param>
        private static double ParseValue(Nodes.DictionaryNode parameterNode, EffectDTO effectDTO)
        {
            // Without a preset parameter the default is returned. With one, the stored real Value
            // goes through ConverterToModel; an effect without a converter keeps its default even
            // when the preset holds a value.
            if (parameterNode == null)
            {
                return effectDTO.Default;
            }
            if (effectDTO.ConverterToModel != null)
            {
                return effectDTO.ConverterToModel((float)parameterNode.GetValueRealNode("Value"), effectDTO);
            }
            return effectDTO.Default;
        }

        private static object ParseOptionalDataInfo(OptionalDataTypes optionalDataType, Nodes.DictionaryNode parameterNode)
        {
            if (parameterNode == null)
            {
                return null;
            }
            // Only CustomOption parameters carry an original file name, read from the OptionalData
            // dictionary; every other type gives null.
            if (optionalDataType == OptionalDataTypes.CustomOption)
            {
                Nodes.DictionaryNode smallTargetColorNode = parameterNode.GetDictionaryNode("OptionalData");
                if (smallTargetColorNode != null)
                {
                    return smallTargetColorNode.GetValueStringNode("MPParameterOptionalDataOrigFileNameKey");
                }
            }
            return null;
        }

        private static object ParseOptionalData(OptionalDataTypes optionalDataType, Nodes.DictionaryNode parameterNode, object miplOptionalData)
        {
            if (parameterNode == null)
            {
                return miplOptionalData;
            }

            // Each case falls through to the default optional data when the expected node or path
            // is missing.
            switch (optionalDataType)
            {
                case OptionalDataTypes.ColorList:
                    Nodes.ArrayNode colorListNode = parameterNode.GetArrayNode("OptionalData");
                    if (colorListNode != null)
                    {
                        // For ColorList the result is a list of reals read from the OptionalData
                        // array.
                        return colorListNode.GetListRealNode("OptionalData");
                    }
                    break;
                case OptionalDataTypes.Image:
                    string optionalDataPath = parameterNode.GetValueStringNode("OptionalData");
                    if (!string.IsNullOrEmpty(optionalDataPath))
                    {
                        // A path that cannot be resolved returns an empty string here, not the
                        // default optional data.
                        return ParseFileName(optionalDataPath);
                    }
                    break;
                case OptionalDataTypes.CustomOption:
                    Nodes.DictionaryNode smallTargetColorNode = parameterNode.GetDictionaryNode("OptionalData");
                    if (smallTargetColorNode != null)
                    {
                        // For CustomOption the file path sits under a key inside the OptionalData
                        // dictionary rather than directly in the parameter.
                        optionalDataPath = smallTargetColorNode.GetValueStringNode("MPParameterOptionalDataPathKey");
                        if (!string.IsNullOrEmpty(optionalDataPath))
                        {
                            return ParseFileName(optionalDataPath);
                        }
                    }
                    break;
            }

            return miplOptionalData;
        }

        #endregion

        #region Support methods

        /// <summary>
        /// Shared counter for GetIdPreset; it starts at 65535 and is never reset in this class.
        /// </summary>
        private static uint lastIdUserPreset = 65535u;

        private static uint GetIdPreset(IFiltersGroupDTO preset)
        {
            // Post-increment: the first preset gets 65535, the second 65536.
            return lastIdUserPreset++;
        }

        private static string ParseFileName(string optionalDataPath)
        {
            // Preset paths use forward slashes; they become backslashes and are joined to the
            // folder, so "img/a.png" under "presets" gives "presets\img\a.png".
            string dataPath = Path.Combine(_pathToPreset, optionalDataPath.Replace("/", @"\"));
            // A path outside the preset folder, or one that does not exist, is looked up instead
            // in the resource pairs by its original text.
            if (!IsInsidePresetFolder(dataPath) || !File.Exists(dataPath))
            {
                Tuple<string, string> resource = _listResources?.FirstOrDefault(x => x.Item1 == optionalDataPath);
                if (resource == null)
                    return string.Empty;

                // Leading slashes are trimmed so that Path.Combine keeps the preset folder instead
                // of taking the resource path as rooted.
                var resourceName = resource.Item2.TrimStart('/').Replace("/", @"\");
                dataPath = Path.Combine(_pathToPreset, resourceName);
                if (!IsInsidePresetFolder(dataPath) || !File.Exists(dataPath))
                {
                    // An empty string, not null, marks a file that could not be resolved.
                    return string.Empty;
                }
            }
            return dataPath;
        }

        private static bool IsInsidePresetFolder(string path)
        {
            try
            {
                // An empty preset folder is treated as the current directory.
                string baseFull = Path.GetFullPath(string.IsNullOrEmpty(_pathToPreset) ? "." : _pathToPreset);
                // The trailing separator stops a sibling folder such as "presets2" from matching
                // the prefix "presets".
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseFull += Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(path);
                // GetFullPath resolves ".." segments first, so a relative path that climbs out of
                // the folder fails this case-insensitive prefix test.
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any path that GetFullPath rejects counts as outside the folder.
                return false;
            }
        }

        #endregion
    }
}
