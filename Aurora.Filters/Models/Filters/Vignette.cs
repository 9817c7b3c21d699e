using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    /// <summary>
    /// Exposes the vignette filter's five adjustments. Each is resolved by label through the base
    /// GetEffect on every read.
    /// </summary>
    public class Vignette : FilterModel
    {
        public Vignette(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        /// <summary>
        /// Size reads the effect labelled Vignette Size, and InnerBrightness further down reads the
        /// one labelled Inner Light. The other three labels match their property names.
        /// </summary>
        public EffectModel Size
        {
            get { return GetEffect("Vignette Size"); }
        }
        public EffectModel Roundness
        {
            get { return GetEffect("Roundness"); }
        }
        public EffectModel Feather
        {
            get { return GetEffect("Feather"); }
        }
        public EffectModel InnerBrightness
        {
            get { return GetEffect("Inner Light"); }
        }
    }
}
