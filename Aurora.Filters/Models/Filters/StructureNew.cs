/*
 * Wraps a filter DTO in a FilterModel subtype that adds no members of its own.
 */
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class StructureNew : FilterModel
    {
        public StructureNew(FiltersGroupModel preset, IFilterDTO filter) : base(preset, filter)
        {
        }


    }
}
