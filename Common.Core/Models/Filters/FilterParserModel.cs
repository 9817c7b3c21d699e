/*
 * Builds three independent effect parses of the same layer dictionary, one for each effect array
 * ("Effects", "EffectsRAW", "EffectsIMG"), and exposes each parse's DTO list and extra data. Each
 * parse uses its own EffectParserModel, so the three extra-data dictionaries never share keys or
 * DTO instances.
 */
using System.Collections.Generic;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.MiplModels;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using CyraTo;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
  public class FilterParserModel
  {
    #region variable

    private Infrastructure.Enums.Filters _filterType;

    #endregion variable

    #region properties

    public List<IEffectDTO> EffectDTOList { get; private set; }

    public List<IEffectDTO> EffectRawDTOList { get; private set; }

    public List<IEffectDTO> EffectImgDTOList { get; private set; }

    public object ExpandedFilterData { get; private set; }

    public object ExpandedFilterDataRaw { get; private set; }

    public object ExpandedFilterDataImg { get; private set; }

    #endregion properties

    #region constructors

    /// <summary>
    /// All parsing happens in the constructor; the properties are only read afterwards.
    /// </summary>
    public FilterParserModel(DictionaryNode layerNode, Infrastructure.Enums.Filters filterType)
    {
      _filterType = filterType;
      //нормальные параметры
      var effectParserModel = new EffectParserModel(layerNode, _filterType, EffectInfoTypeEnum.Normal);
      EffectDTOList = effectParserModel.EffectDTOList;
      ExpandedFilterData = effectParserModel.ExpandedFilterData;

      // Parses the "EffectsRAW" array of the same layer node.
      var effectParserModelRaw = new EffectParserModel(layerNode, _filterType, EffectInfoTypeEnum.Raw);//для создания маск в raw
      EffectRawDTOList = effectParserModelRaw.EffectDTOList;
      ExpandedFilterDataRaw = effectParserModelRaw.ExpandedFilterData;
      
      // Parses the "EffectsIMG" array of the same layer node.
      var effectParserModelImg = new EffectParserModel(layerNode, _filterType, EffectInfoTypeEnum.Img);//для создания масок в img
      EffectImgDTOList = effectParserModelImg.EffectDTOList;
      ExpandedFilterDataImg = effectParserModelImg.ExpandedFilterData;
      
    }

    #endregion constructors
  }
}
