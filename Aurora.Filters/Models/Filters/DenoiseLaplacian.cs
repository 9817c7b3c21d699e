/*
 * Wraps a filter DTO in a FilterModel subtype that adds no members of its own.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class DenoiseLaplacian : FilterModel
    {
        public DenoiseLaplacian(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }

    }
}
