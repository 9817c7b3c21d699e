/*
 * Carries a layer and a filter DTO as one argument object, shaped like the dodge-and-burn
 * parameters; both references are stored as given.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
    public class SunLightRaysFilterChangedParameters
    {
        public ILayer Layer { get; set; }
        public IFilterDTO Filter { get; set; }

        public SunLightRaysFilterChangedParameters(
            ILayer layer,
            IFilterDTO filter)
        {
            Layer = layer;
            Filter = filter;
        }
    }
}
