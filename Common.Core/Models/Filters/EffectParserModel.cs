/*
 * Turns one layer's property-list dictionary into a flat list of effect parameter DTOs, plus a
 * side dictionary of extra data such as discrete-value labels and presets. The constructor does
 * all the work: it picks the effect array name, walks each effect dictionary, and asks
 * CommonWrapper for that effect's MIPL parameter definitions. Each definition becomes one DTO,
 * built by ParseCommonValues and then given converter lambdas by either the discrete or the
 * default path, chosen from _filterType and the parameter name. ExpandedFilterData is filled on
 * the way by AddToExpanded, so it is complete only once the constructor returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.MiplModels;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using CyraTo;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
  internal class EffectParserModel
  {
    #region constants

    /// <summary>
    /// Custom numeric format with positive;negative;zero sections, rounded to whole numbers: 3.4
    /// gives "+3", -2.6 gives "-3", 0 gives "0".
    /// </summary>
    private const string _historyValueFormat = "+0;-0;0";
    /// <summary>
    /// Same sections with up to two decimals: 0.5 gives "+0.5" and -1.25 gives "-1.25".
    /// </summary>
    private const string _historyValueFormatExplosure = "+0.##;-0.##;0";

    #endregion constants

    #region variable

    private readonly Infrastructure.Enums.Filters _filterType;
    private readonly EffectInfoTypeEnum _effectInfoType;

    #endregion variable

    #region properties

    public List<IEffectDTO> EffectDTOList { get; private set; }

    public object ExpandedFilterData { get; private set; }

    #endregion properties

    #region constructors

    /// <summary>
    /// Parsing runs here, so both public properties are final once construction ends;
    /// ExpandedFilterData stays null if no discrete parameter or preset array was met.
    /// </summary>
    public EffectParserModel(DictionaryNode layerNode, Infrastructure.Enums.Filters filterType, EffectInfoTypeEnum effectInfoType)
    {
      _filterType = filterType;
      _effectInfoType = effectInfoType;
      EffectDTOList = ParseEffectsParameters(layerNode, _effectInfoType);
    }

    #endregion constructors

    #region private methods

    /// <summary>
    /// Maps the info type to the plist key of the effects array; values not listed fall back to
    /// "Effects".
    /// </summary>
    private string GetEffectNodeName(EffectInfoTypeEnum type)
    {
      switch (type)
      {
        case EffectInfoTypeEnum.Normal:
          return "Effects";
        case EffectInfoTypeEnum.Raw:
          return "EffectsRAW";
        case EffectInfoTypeEnum.Img:
          return "EffectsIMG";
        default:
          return "Effects";
      }
    }

    /// <summary>
    /// Every filter type, LUTF included, currently ends in ParseDefaultEffectsParameters.
    /// </summary>
    private List<IEffectDTO> ParseEffectsParameters(DictionaryNode layerNode, EffectInfoTypeEnum type)
    {
      var effectNodeName = GetEffectNodeName(type);
      switch (_filterType)
      {
        case Infrastructure.Enums.Filters.LUTF:
          return ParseDefaultEffectsParameters(layerNode, effectNodeName);
      }
      return ParseDefaultEffectsParameters(layerNode, effectNodeName);
    }

    /// <summary>
    /// Flattens the effects of every sublayer, in sublayer order, into one list.
    /// </summary>
    private List<IEffectDTO> ParseHDRBasicEffectsParameters(DictionaryNode layerNode, string effectNodeName)
    {
      var result = new List<IEffectDTO>();
      var effectsNodesList = ParseArraySubLayers(layerNode, effectNodeName);
      if (effectsNodesList == null)
        return result;
      effectsNodesList.
        ForEach(x =>
        {
          foreach (var item in x)
            result.AddRange(ParseEffect(item as DictionaryNode));
        });
      return result;
    }

    /// <summary>
    /// Sublayers that are not dictionaries, or that lack the named effects array, are skipped
    /// rather than added as empty entries.
    /// </summary>
    private static List<ArrayNode> ParseArraySubLayers(DictionaryNode filterNode, string effectNodeName)
    {
      var effectNodeList = new List<ArrayNode>();
      var subLayers = PListParseHelper.GetArrayNode(filterNode, "Sublayers");
      foreach (var subLayer in subLayers)
      {
        var subLayerDic = subLayer as DictionaryNode;
        if (subLayerDic == null)
          continue;
        var effects = PListParseHelper.GetArrayNode(subLayerDic, effectNodeName);
        if (effects == null)
          continue;
        effectNodeList.Add(effects);
      }
      return effectNodeList;
    }

    /// <summary>
    /// A missing effects array yields an empty list; each array item is parsed as an effect and its
    /// DTOs are appended in array order.
    /// </summary>
    private List<IEffectDTO> ParseDefaultEffectsParameters(DictionaryNode layerNode, string effectNodeName)
    {
      var result = new List<IEffectDTO>();
      var effectsNodes = PListParseHelper.GetArrayNode(layerNode, effectNodeName);
      if (effectsNodes == null)
        return result;
      foreach (var item in effectsNodes)
        result.AddRange(ParseEffect(item as DictionaryNode));
      return result;
    }

    /// <summary>
    /// The DTO list follows the MIPL parameter definitions, not the plist: each definition gives
    /// one DTO even when the plist has no entry for it, in which case a null node is passed on.
    /// </summary>
    private List<IEffectDTO> ParseEffect(DictionaryNode node)
    {
      var result = new List<IEffectDTO>();
      var effectIdentifier = PListParseHelper.GetValueStringNode(node, "Identifier");
      var miplParameters = CommonWrapper.GetEffectParameters(effectIdentifier);
      // An identifier with no definitions contributes no DTOs, and its presets are not read
      // either.
      if (miplParameters == null)
        return result;
      var parameterNodes = PListParseHelper.GetDictionaryNode(node, "Parameters");
      foreach (var miplParameter in miplParameters)
      {
        DictionaryNode pListParameter = null;
        if (parameterNodes != null)
          pListParameter = parameterNodes.FirstOrDefault(y => y.Key == miplParameter.GetName()).Value as DictionaryNode;
        result.Add(ParseParameter(miplParameter, pListParameter, effectIdentifier));
      }
      // Presets only feed ExpandedFilterData; they add nothing to the returned list.
      var presetsNode = PListParseHelper.GetArrayNode(node, "Presets");
      if (presetsNode != null)
        ParsePresets(presetsNode);
      return result;
    }

    /// <summary>
    /// Named parameters of the listed filter types take the discrete path (values scaled by 10 and
    /// label list stored); every other parameter, and every other filter type, takes the default
    /// path.
    /// </summary>
    private IEffectDTO ParseParameter(MiplParameter miplParameter, DictionaryNode node, string effectIdentifier)
    {
      var nameParam = miplParameter.GetName();

      switch (_filterType)
      {
        case Infrastructure.Enums.Filters.CCD:
          if (nameParam == "EffectType")
            return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
          return ParseParameterDefault(miplParameter, node, effectIdentifier);
        case Infrastructure.Enums.Filters.FOG:
          if (nameParam == "FogType")
            return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
          return ParseParameterDefault(miplParameter, node, effectIdentifier);
        case Infrastructure.Enums.Filters.TRIT:
          if (nameParam == "TopColorEnabled" || nameParam == "BottomColorEnabled" || nameParam == "Preset")
            return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
          return ParseParameterDefault(miplParameter, node, effectIdentifier);
        case Infrastructure.Enums.Filters.ORTF:
          if (nameParam == "OrtonType")
            return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
          return ParseParameterDefault(miplParameter, node, effectIdentifier);
        case Infrastructure.Enums.Filters.PB:
          if (nameParam == "PreserveLuminosity")
            return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
          return ParseParameterDefault(miplParameter, node, effectIdentifier);
        case Infrastructure.Enums.Filters.RN:
          if (nameParam == "RemovalMethod")
            return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
          return ParseParameterDefault(miplParameter, node, effectIdentifier);
        case Infrastructure.Enums.Filters.SH:
          if (nameParam == "SoftFocusType")
            return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
          return ParseParameterDefault(miplParameter, node, effectIdentifier);
        case Infrastructure.Enums.Filters.CA:
          if (nameParam == "KeepAspectRatio" || nameParam == "FlipH" || nameParam == "FlipV")
            return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
          return ParseParameterDefault(miplParameter, node, effectIdentifier);
        default:
          return ParseParameterDefault(miplParameter, node, effectIdentifier);
      }
    }

    private IEffectDTO ParseParameterDiscreteValues(MiplParameter miplParameter, DictionaryNode node, string effectIdentifier)
    {
      var multiplier = GetMultiplier(node);

      var effect = ParseCommonValues(miplParameter, node, effectIdentifier, multiplier);
      InitGetHistoryValueFunc(effect);
      // The label list is stored under the parameter name; AddToExpanded keeps the first list if a
      // name repeats.
      var discreteValuesArray = PListParseHelper.GetArrayNode(node, "DiscreteValues");
      var discreteValuesListString = PListParseHelper.GetListStringNode(discreteValuesArray);
      AddToExpanded(effect.ParamName, discreteValuesListString);
      var coefDiscreteValues = 10; // это коэффициент для расширение типа от байт до микр
      // Discrete values use model = mipl * multiplier / 10; with multiplier 1 a MIPL value of 2
      // becomes 0.2 in the model and converts back to 2.
      effect.ConverterToMipl = effectDTO => (float)(effectDTO.Value / multiplier * coefDiscreteValues);
      effect.ConverterToModel = (miplValue, effectDTO) => miplValue * multiplier / coefDiscreteValues;

      // Only the default is converted from MIPL units; a Value read from the node is used as it
      // stands, as a model value.
      var defaultValue = effect.ConverterToModel(miplParameter.GetDefaultValue(), effect);
      var value = PListParseHelper.GetValue(node, "Value");
      if (!value.HasValue)
        value = defaultValue;
      effect.Value = value.Value;
      effect.Default = defaultValue;

      return effect;
    }

    private IEffectDTO ParseParameterDefault(MiplParameter miplParameter, DictionaryNode node, string effectIdentifier)
    {
      var multiplier = GetMultiplier(node);

      var effect = ParseCommonValues(miplParameter, node, effectIdentifier, multiplier);
      // Read before the nonlinear branch, so nonlinear parameters keep their gradient colours too.
      effect.SliderBackgroundList = GetSliderBackground(node);
      InitGetHistoryValueFunc(effect);

      effect.IsNonLinearForRaw = PListParseHelper.GetValueBooleanNode(node, "NonlinearForRaw");
      // Nonlinear parameters return early: they skip the linear converters and the node's Value,
      // and start at 0.
      if (effect.IsNonLinearForRaw)
      {
        ParseParameterNonLinearForRaw(effect, node);
        return effect;
      }

      // Linear path: model = mipl * multiplier, so with NumberMultiplier 100 a MIPL value of 0.5
      // shows as 50 and converts back to 0.5.
      effect.ConverterToMipl = effectDTO => (float)ConverterToMipl(effectDTO, multiplier);
      effect.ConverterToModel = (miplValue, effectDTO) => ConverterToModel(miplValue, effectDTO, multiplier);
      effect.ConverterFromUIToModel = null;
      // Model and UI values are the same on the linear path, so no UI-to-model converter is set.
      effect.ConverterToUI = (modelValue, effectDTO) => modelValue;

      var defaultValue = effect.ConverterToModel(miplParameter.GetDefaultValue(), effect);
      var value = PListParseHelper.GetValue(node, "Value");
      if (!value.HasValue)
        value = defaultValue;
      effect.Value = value.Value;
      effect.Default = defaultValue;

      return effect;
    }

    /// <summary>
    /// Must run after ParseCommonValues because it tests the translated display Name, which that
    /// method sets.
    /// </summary>
    private void InitGetHistoryValueFunc(EffectDTO effect)
    {
      var format = effect.Name == "Exposure" ? _historyValueFormatExplosure : _historyValueFormat;
      effect.GetHistoryValue = value => value.ToString(format);
    }

    /// <summary>
    /// Replaces every converter and the history formatter with the nonlinear mapping, then rescales
    /// the range so the model runs from -100 to 100 with 0 at the default.
    /// </summary>
    private void ParseParameterNonLinearForRaw(EffectDTO effect, DictionaryNode node)
    {
      if (!effect.IsNonLinearForRaw)
        throw new Exception("Wrong use of the converter ConverterNonLinearForRawToMipl");
      var defaultForNonlinearRaw = PListParseHelper.GetValue(node, "DefaultForNonlinearRaw");
      if (defaultForNonlinearRaw.HasValue)
        effect.DefaultForNonlinearRaw = defaultForNonlinearRaw.Value;
      else effect.DefaultForNonlinearRaw = 0;

      // The visible bounds are copied into locals before lines below overwrite MinValue and
      // MaxValue with model values; the lambdas need the original MIPL-scale bounds.
      double minValue = effect.MinValue;
      double maxValue = effect.MaxValue;

      // The lambdas read effect.DefaultForNonlinearRaw when called, not when built, so a later
      // change to that property changes the mapping.
      effect.ConverterToMipl = effectDTO => (float)ConverterNonLinearForRawToMipl(effectDTO.Value, effectDTO.IsNonLinearForRaw, effect.DefaultForNonlinearRaw, minValue, maxValue);
      effect.ConverterToModel = (miplValue, effectDTO) => ConverterNonLinearForRawToModel(miplValue, effectDTO, effect.DefaultForNonlinearRaw, minValue, maxValue);
      effect.ConverterFromUIToModel = (uiValue, effectDTO) => ConverterNonLinearForRawToModel((float)uiValue, effectDTO, effect.DefaultForNonlinearRaw, minValue, maxValue);
      effect.ConverterToUI = (modelValue, effectDTO) => ConverterNonLinearForRawToMipl(modelValue, effectDTO.IsNonLinearForRaw, effect.DefaultForNonlinearRaw, minValue, maxValue);
      // Overrides the formatter set by InitGetHistoryValueFunc: the model value is shown in UI
      // units, so with min 2000, max 25000 and default 6500 a model 0 reads "+6500".
      effect.GetHistoryValue = value => effect.ConverterToUI((float)value, effect).ToString(_historyValueFormat);
      effect.Default = 0;
      effect.Value = effect.Default;
      // MIPL min maps to model -100 and max to model 100, per the inverse formula in
      // FiltersHelper.
      effect.MinValue = effect.ConverterToModel((float)effect.MinValue, effect);
      effect.MaxValue = effect.ConverterToModel((float)effect.MaxValue, effect);
    }

    private double ConverterToModel(float miplValue, IEffectDTO effect, double multiplier)
    {
      return miplValue * multiplier;
    }

    private double ConverterToMipl(IEffectDTO effect, double multiplier)
    {
      return effect.Value / multiplier;
    }

    /// <summary>
    /// Exponential map from model range -100..100 onto min..max with the default at 0; for min
    /// 2000, max 25000, default 6500, model -100, 0 and 100 give 2000, 6500 and 25000.
    /// </summary>
    private double ConverterNonLinearForRawToMipl(double modelValue, bool isNonLinearForRaw, double defaultVal, double minValue, double maxValue)
    {
      if (!isNonLinearForRaw)
        throw new Exception("Wrong use of the converter ConverterNonLinearForRawToMipl");
      try
      {
        // The first factor, (max-d)(d-min)/(max+min-2d), scales pow(r, v/100)-1 so that v = 100
        // lands exactly on max, where r = (max-d)/(d-min).
        return (maxValue - defaultVal) * (defaultVal - minValue) / (maxValue + minValue - 2 * defaultVal) * (Math.Pow((maxValue - defaultVal) / (defaultVal - minValue), modelValue / 100) - 1) + defaultVal;
      }
      catch
      {
        return 0d;
      }
    }

    private double ConverterNonLinearForRawToUI(double modelVal, IEffectDTO effect, double defaultVal, double minValue, double maxValue)
    {
      return ConverterNonLinearForRawToMipl(modelVal, effect.IsNonLinearForRaw, defaultVal, minValue, maxValue);
    }

    /// <summary>
    /// Exceptions thrown while computing the inverse yield 0 instead of propagating.
    /// </summary>
    private double ConverterNonLinearForRawToModel(float miplValue, IEffectDTO effect, double defaultVal, double minValue, double maxValue) // это обратная функция к ConverterNonLinearForRawToMipl
    {
      if (!effect.IsNonLinearForRaw)
        throw new Exception("Wrong use of the converter ConverterNonLinearForRawToMiplToUI");
      try
      {
        return FiltersHelper.ConverterNonLinearForRawToModel(miplValue, defaultVal, minValue, maxValue);
      }
      catch
      {
        return 0d;
      }
    }

    /// <summary>
    /// A node without NumberMultiplier uses 1, leaving values unscaled.
    /// </summary>
    private double GetMultiplier(DictionaryNode node)
    {
      var multiplierValue = PListParseHelper.GetValue(node, "NumberMultiplier");
      if (!multiplierValue.HasValue)
        return 1;
      return multiplierValue.Value;
    }
    /// <summary>
    /// Fills the fields shared by both parsing paths; the visible range comes from
    /// VisibleMin/VisibleMax in the node when present, else from the MIPL definition, and is scaled
    /// by the multiplier.
    /// </summary>
    private EffectDTO ParseCommonValues(MiplParameter miplParameter, DictionaryNode node, string effectIdentifier, double multiplier)
    {
      var effect = new EffectDTO();
      effect.EffectName = effectIdentifier;
      effect.ParamName = miplParameter.GetName();
      effect.IsHidden = miplParameter.IsHidden();
      effect.EffectType = EffectsTypesCollection.ParameterToParameterEnum(_filterType, effectIdentifier, effect.ParamName);
      effect.DoNotReset = PListParseHelper.GetValueBooleanNode(node, "DoNotReset");

      var name = PListParseHelper.GetValueStringNode(node, "Name"); ;

      // Only the empty string triggers the fallback; any other value from the helper is kept.
      if (name == string.Empty)//если забыли программисты
        name = effect.ParamName;

      // The stored Name is the translated text, so later checks against Name see the translation.
      effect.Name = name.Translate();

      var visibleMax = PListParseHelper.GetValue(node, "VisibleMax");
      if (!visibleMax.HasValue)
        visibleMax = miplParameter.GetMaxValue();
      var visibleMin = PListParseHelper.GetValue(node, "VisibleMin");
      if (!visibleMin.HasValue)
        visibleMin = miplParameter.GetMinValue();
      effect.MaxValue = visibleMax.Value * multiplier;
      effect.MinValue = visibleMin.Value * multiplier;
      // OptionalData and OptionalDataDefault are both filled from GetOptionalData.
      effect.OptionalDataType = OptionDataTypesCollection.ParameterToOptionDataTypes(_filterType, effectIdentifier, effect.ParamName);
      effect.OptionalData = miplParameter.GetOptionalData();
      effect.OptionalDataDefault = miplParameter.GetOptionalData();
      return effect;
    }

    /// <summary>
    /// Returns null when the node, its GradientColors dictionary or its Default array is absent;
    /// otherwise the Default entries as strings.
    /// </summary>
    private List<string> GetSliderBackground(DictionaryNode node)
    {
      var defaultSlideColor = (Color)ColorConverter.ConvertFromString("#4B5660");

      if (node == null)
        return null;
      var gradientColors = PListParseHelper.GetDictionaryNode(node, "GradientColors");
      if (gradientColors == null)
        return null;
      var defaultColors = PListParseHelper.GetArrayNode(gradientColors, "Default");
      if (defaultColors == null)
        return null;
      return PListParseHelper.GetListStringNode(defaultColors);
    }

    /// <summary>
    /// Only CD, DMT and LUTF build preset data; for other filter types "Presets" is still stored,
    /// with a null value.
    /// </summary>
    private void ParsePresets(ArrayNode node)
    {
      object data = null;
      switch (_filterType)
      {
        case Infrastructure.Enums.Filters.CD:
        case Infrastructure.Enums.Filters.DMT:
        case Infrastructure.Enums.Filters.LUTF:
          data = GetPresets(node);
          break;
      }
      AddToExpanded("Presets", data);
    }

    /// <summary>
    /// Creates the dictionary on first use; the first value stored under a key wins and later ones
    /// are ignored, so across effects only the first presets array is kept.
    /// </summary>
    private void AddToExpanded(string key, object data)
    {
      if (ExpandedFilterData == null)
        ExpandedFilterData = new Dictionary<string, object>();
      if (ExpandedFilterData is Dictionary<string, object>)
      {
        var d = ExpandedFilterData as Dictionary<string, object>;
        if (!d.ContainsKey(key))
          d.Add(key, data);
      }
    }

    /// <summary>
    /// Returns preset name to a map of parameter name to Value, where Value may be null when the
    /// entry has none.
    /// </summary>
    private object GetPresets(ArrayNode node)
    {
      var index = 0;
      var items = new Dictionary<string, Dictionary<string, double?>>();
      foreach (var item in node)
      {
        var dic = item as DictionaryNode;
        if (dic != null)
        {
          var name = PListParseHelper.GetValueStringNode(dic, "Name");
          // Unnamed presets take the count of presets accepted so far: for presets named "A",
          // unnamed, "A", unnamed the keys are "A", "1", "2".
          name = (string.IsNullOrEmpty(name) ? index.ToString() : name);
          // A repeated name is dropped without using up an index.
          if (!items.ContainsKey(name))
          {
            var parameters = new Dictionary<string, double?>();
            var dicParameters = PListParseHelper.GetDictionaryNode(dic, "Parameters");
            if (dicParameters != null)
            {
              foreach (var nodeParameter in dicParameters)
              {
                var dicParameter = nodeParameter.Value as DictionaryNode;
                if (dicParameter != null)
                {
                  var value = PListParseHelper.GetValue(dicParameter, "Value");
                  parameters.Add(nodeParameter.Key, value);
                }
              }
            }
            items.Add(name, parameters);
            index++;
          }
        }
      }
      return items;
    }

    #endregion private methods
  }
}
