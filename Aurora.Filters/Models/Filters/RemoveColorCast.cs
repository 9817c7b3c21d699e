/*
 * Exposes the color cast removal filter's method, amount and color adjustments. Each is looked up
 * by a label matching its property name through the base GetEffect on every property read.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class RemoveColorCast : FilterModel
    {
        public RemoveColorCast(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }
       

        public EffectModel RemovalMethod
        {
            get { return GetEffect("RemovalMethod"); }
        }
        public EffectModel Amount
        {
            get { return GetEffect("Amount"); }
        }
        public EffectModel Color
        {
            get { return GetEffect("Color"); }
        }
    }
}
