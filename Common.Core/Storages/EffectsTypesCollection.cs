/*
 * Maps a filter type plus an effect and parameter name pair to an Effects value through a fixed
 * static table.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Core.Storages
{
    using Filters = Common.Infrastructure.Enums.Filters;
    public static class EffectsTypesCollection
    {
        /// <summary>
        /// Each tuple holds the Effects value to return, then the effect name and parameter name to
        /// match. The Curve filter lists one entry per channel parameter.
        /// </summary>
        private static readonly Dictionary<Filters, List<Tuple<Effects, string, string>>> _data =
            new Dictionary<Filters, List<Tuple<Effects, string, string>>>
        {
            { Filters.AddTextureOverlay, new List<Tuple<Effects, string, string>>
                {
                    new Tuple<Effects, string, string>(Effects.Texture, "MIPLTextureOverlayEffect", "Texture"),
                }
            },
            //Filters.D1 == MIPLLUTMappingEffect
            { Filters.D1, new List<Tuple<Effects, string, string>>
                {
                    new Tuple<Effects, string, string>(Effects.Texture, "MIPLLUTMappingEffect", "Texture"),
                }
            },
            { Filters.Curve, new List<Tuple<Effects, string, string>>
                {
                    new Tuple<Effects, string, string>(Effects.Texture, "MIPLCurveEffect", "RGB"),
                    new Tuple<Effects, string, string>(Effects.Texture, "MIPLCurveEffect", "R"),
                    new Tuple<Effects, string, string>(Effects.Texture, "MIPLCurveEffect", "G"),
                    new Tuple<Effects, string, string>(Effects.Texture, "MIPLCurveEffect", "B"),
                }
            },
        };

        public static Effects ParameterToParameterEnum(Filters filterType, string miplEffectName, string miplParameterName)
        {
            // Unknown filters and unmatched names both yield the zero value of Effects, so a
            // caller cannot tell them apart from a match on a zero-valued member.
            Effects parameterType = 0;
            if (!_data.ContainsKey(filterType))
            {
                return parameterType;
            }

            // Every tuple is checked without stopping, so if several matched, the last one would
            // win.
            _data[filterType].ForEach(x =>
            {
                if(x.Item2 == miplEffectName && x.Item3 == miplParameterName)
                {
                    parameterType = x.Item1;
                }
            });

            return parameterType;
        }
    }
}
