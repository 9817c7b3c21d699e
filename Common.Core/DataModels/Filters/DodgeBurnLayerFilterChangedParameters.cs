/*
 * Carries a layer and a filter DTO together as one argument object; the constructor stores both
 * references as given, without checks.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
    public class DodgeBurnLayerFilterChangedParameters
    {
        public ILayer Layer { get; set; }
        public IFilterDTO Filter { get; set; }

        public DodgeBurnLayerFilterChangedParameters(
            ILayer layer,
            IFilterDTO filter)
        {
            Layer = layer;
            Filter = filter;
        }
    }
}
