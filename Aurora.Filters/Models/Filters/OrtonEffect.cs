/*
 * Exposes the Orton effect's type selector and five tone adjustments. Each is fetched by a label
 * matching its property name through the base GetEffect on every read, so nothing is held in
 * fields.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class OrtonEffect : FilterModel
    {
        public OrtonEffect(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel OrtonType
        {
            get { return GetEffect("OrtonType"); }
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Softness
        {
            get { return GetEffect("Softness"); }
        }
        public EffectModel Brightness
        {
            get { return GetEffect("Brightness"); }
        }
        public EffectModel Contrast
        {
            get { return GetEffect("Contrast"); }
        }
        public EffectModel Saturation
        {
            get { return GetEffect("Saturation"); }
        }
    }
}
