/*
 * Adds nothing to WhiteBalanceContainer; the constructor only passes the group model and the
 * filter DTO to its base.
 */
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models.Filters
{
    public class ColorTemperature : WhiteBalanceContainer
    {
        public ColorTemperature(FiltersGroupModel preset, IFilterDTO filter)
            : base(preset, filter)
        {
        }
    }
}
