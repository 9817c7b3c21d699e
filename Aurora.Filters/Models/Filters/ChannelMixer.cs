/*
 * Exposes a channel mixer's twelve effects as properties that fetch each one by key from the base
 * FilterModel on every read.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class ChannelMixer : FilterModel
    {
        public ChannelMixer(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        /// <summary>
        /// Keys are an output-channel letter (R, G or B) plus a source name, so RedGreen reads
        /// "RGreen", and each of the three rows ends with a Constant key.
        /// </summary>
        public EffectModel RedRed => GetEffect("RRed");
        public EffectModel RedGreen => GetEffect("RGreen");
        public EffectModel RedBlue => GetEffect("RBlue");
        public EffectModel RedConstant => GetEffect("RConstant");
        public EffectModel GreenRed => GetEffect("GRed");
        public EffectModel GreenGreen => GetEffect("GGreen");
        public EffectModel GreenBlue => GetEffect("GBlue");
        public EffectModel GreenConstant => GetEffect("GConstant");
        public EffectModel BlueRed => GetEffect("BRed");
        public EffectModel BlueGreen => GetEffect("BGreen");
        public EffectModel BlueBlue => GetEffect("BBlue");
        public EffectModel BlueConstant => GetEffect("BConstant");
    }
}
