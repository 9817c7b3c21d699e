/*
 * Exposes a texture overlay's texture choice plus its amount, zoom, aspect and flip adjustments.
 * Each is resolved by label through the base class on every read.
 */
using Aurora.Filters.Models.Effects;
using Aurora.Filters.Models.Factories;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class TextureOverlay : FilterModel
    {
        public TextureOverlay(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        /// <summary>
        /// This getter uses GetOptionalData rather than GetEffect and returns OptionalDataModel,
        /// the type FactoryEffects builds for OptionalData effects. The other five getters return
        /// EffectModel.
        /// </summary>
        public OptionalDataModel Texture
        {
            get { return GetOptionalData("Texture"); }
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Zoom
        {
            get { return GetEffect("Zoom"); }
        }
        public EffectModel KeepAspectRatio
        {
            get { return GetEffect("KeepAspectRatio"); }
        }
        public EffectModel FlipH
        {
            get { return GetEffect("FlipH"); }
        }
        public EffectModel FlipV
        {
            get { return GetEffect("FlipV"); }
        }

    }
}
