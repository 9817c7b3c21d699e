/*
 * Exposes one gradient filter's effects as typed properties over the base FilterModel; each
 * property calls GetEffect with a fixed key on every read, so nothing is cached in this class.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class AdjustableGradient : FilterModel
    {
        public AdjustableGradient(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }

        /// <summary>
        /// Property names differ from the keys they pass. TopExposure asks for "ExposureT", and the
        /// T and B suffixes separate the top group from the bottom group.
        /// </summary>
        public EffectModel TopExposure => GetEffect("ExposureT");
        public EffectModel TopContrast => GetEffect("ContrastT");
        public EffectModel TopVibrance => GetEffect("VibranceT");
        public EffectModel TopWarmth => GetEffect("WarmthT");

        public EffectModel BottomExposure => GetEffect("ExposureB");
        public EffectModel BottomContrast => GetEffect("ContrastB");
        public EffectModel BottomVibrance => GetEffect("VibranceB");
        public EffectModel BottomWarmth => GetEffect("WarmthB");

        public EffectModel OrientationBlend => GetEffect("Blend");
        public EffectModel VerticalShift => GetEffect("VerticalShift");
        public EffectModel HorizontalShift => GetEffect("HorizontalShift");
        public EffectModel OrientationRotation => GetEffect("Rotation");
    }
}
