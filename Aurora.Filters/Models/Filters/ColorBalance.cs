/*
 * Exposes nine colour balance effects, a red, green and blue value for each of shadows, midtones
 * and highlights, fetched by key from the base FilterModel on every read.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class ColorBalance : FilterModel
    {
        public ColorBalance(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        /// <summary>
        /// Keys are the tone initial (S, M or H) plus the channel name, for example "SRed" for
        /// ShadowsRed.
        /// </summary>
        public EffectModel ShadowsRed => GetEffect("SRed");
        public EffectModel ShadowsGreen => GetEffect("SGreen");
        public EffectModel ShadowsBlue => GetEffect("SBlue");

        public EffectModel MidtonesRed => GetEffect("MRed");
        public EffectModel MidtonesGreen => GetEffect("MGreen");
        public EffectModel MidtonesBlue => GetEffect("MBlue");

        public EffectModel HighlightsRed => GetEffect("HRed");
        public EffectModel HighlightsGreen => GetEffect("HGreen");
        public EffectModel HighlightsBlue => GetEffect("HBlue");
    }
}
