/*
 * Carries a layer and a filter DTO as one argument object; both references are stored as passed,
 * without null checks.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
    public class FilterChangedParameters
    {
        public ILayer Layer { get; set; }
        public IFilterDTO Filter { get; set; }

        public FilterChangedParameters(
            ILayer layer,
            IFilterDTO filter)
        {
            Layer = layer;
            Filter = filter;
        }
    }
}
