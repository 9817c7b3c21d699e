/*
 * Exposes a fog filter's type and amount adjustments. Each is fetched by label from the base
 * GetEffect on every read, so nothing is cached here.
 */
using Aurora.Filters.Models.Factories;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class Fog : FilterModel
    {
        public Fog(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
        public EffectModel FogType
        {
            get { return GetEffect("FogType"); }
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
    }
}
