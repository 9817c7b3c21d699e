/*
 * Gives a fixed lookup table that tells, for a filter type, which of its effect parameters carry
 * optional data and of what kind. A parameter is identified by the effect name together with the
 * parameter name. Any pair not in the table counts as NoOptional.
 */
using System;
using System.Collections.Generic;

using Common.Infrastructure.Enums;

namespace Common.Core.Storages
{
    using Filters = Common.Infrastructure.Enums.Filters;
    public static class OptionDataTypesCollection
    {
        #region Fields
        /// <summary>
        /// Each tuple is (data type, effect name, parameter name); the curve filter lists one entry
        /// per channel.
        /// </summary>
        private static Dictionary<Filters, List<Tuple<OptionalDataTypes, string, string>>> _data =
            new Dictionary<Filters, List<Tuple<OptionalDataTypes, string, string>>>
            {
                { Filters.TextureOverlayAdjustmentLayer, new List<Tuple<OptionalDataTypes, string, string>>
                    { new Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.OptionalTexture, "MIPLTextureOverlayEffect", "Texture")}},
                { Filters.MIPLLUTMappingAdjustmentLayer, new List<Tuple<OptionalDataTypes, string, string>>
                    { new Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.OptionalFileWithFileExtensionTxt, "MIPLLUTMappingEffect", "Texture")}},
                { Filters.CurveLayer, new List<Tuple<OptionalDataTypes, string, string>>
                    {new Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.HistogramCurve, "MIPLCurveEffect", "RGB"),
                    new Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.HistogramCurve, "MIPLCurveEffect", "R"),
                    new Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.HistogramCurve, "MIPLCurveEffect", "G"),
                    new Tuple<OptionalDataTypes, string, string>(OptionalDataTypes.HistogramCurve, "MIPLCurveEffect", "B")}},
            };

        #endregion
        #region Public methods
        /// <summary>
        /// Worked case: CurveLayer with "MIPLCurveEffect" and "G" returns HistogramCurve, while the
        /// same filter with parameter "A" returns NoOptional.
        /// </summary>
        public static OptionalDataTypes ParameterToOptionDataTypes(Filters filterType, string miplEffectName, string miplParameterName)
        {
            OptionalDataTypes parameterType = OptionalDataTypes.NoOptional;

            // Filters missing from the table return NoOptional at once rather than throwing on the
            // dictionary indexer.
            if (!_data.ContainsKey(filterType))
                return parameterType;

            // Walks every tuple without stopping early, so if two tuples matched, the later one in
            // the list would win.
            _data[filterType].ForEach(x =>
            {
                if (x.Item2 == miplEffectName && x.Item3 == miplParameterName)
                    parameterType = x.Item1;
            });

            return parameterType;
        }
        #endregion
    }
}
