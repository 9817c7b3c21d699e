/*
 * Exposes eleven lens correction adjustments: vertical, horizontal, rotate, scale, aspect, two
 * offsets, distortion, two chromatic aberration channels and vignette. Each is resolved by a label
 * identical to its property name through the base GetEffect. Renaming a property is therefore
 * safe, but changing a string breaks the lookup for that effect.
 */
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class LensCorrection : FilterModel
    {
        public LensCorrection(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Vertical
        {
            get { return GetEffect("Vertical"); }
        }
        public EffectModel Horizontal
        {
            get { return GetEffect("Horizontal"); }
        }
        public EffectModel Rotate
        {
            get { return GetEffect("Rotate"); }
        }
        public EffectModel Scale
        {
            get { return GetEffect("Scale"); }
        }
        public EffectModel Aspect
        {
            get { return GetEffect("Aspect"); }
        }
        public EffectModel OffsetX
        {
            get { return GetEffect("OffsetX"); }
        }
        public EffectModel OffsetY
        {
            get { return GetEffect("OffsetY"); }
        }
        public EffectModel Distortion
        {
            get { return GetEffect("Distortion"); }
        }
        /// <summary>
        /// Only the R and B channels have aberration effects here; the lookup strings carry the
        /// channel letter as a suffix.
        /// </summary>
        public EffectModel ChromaticAberrationR
        {
            get { return GetEffect("ChromaticAberrationR"); }
        }
        public EffectModel ChromaticAberrationB
        {
            get { return GetEffect("ChromaticAberrationB"); }
        }
        public EffectModel Vignette
        {
            get { return GetEffect("Vignette"); }
        }
    }
}
