/*
 * Pairs a layer ID with a filter DTO in one argument object; the constructor stores both values as
 * passed, without checks.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
    public class FilterUpdatedParameters
    {
        public uint LayerID { get; set; }
        public IFilterDTO Filter { get; set; }

        public FilterUpdatedParameters(
            uint layerID,
            IFilterDTO filter)
        {
            LayerID = layerID;
            Filter = filter;
        }
    }
}
