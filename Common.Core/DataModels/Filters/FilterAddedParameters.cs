/*
 * Pairs a layer ID with a filter DTO in one argument object; the constructor stores both values as
 * passed, unchecked.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Filters
{
    public class FilterAddedParameters
    {
        public uint LayerID { get; set; }
        public IFilterDTO Filter { get; set; }

        public FilterAddedParameters(
            uint layerID,
            IFilterDTO filter)
        {
            LayerID = layerID;
            Filter = filter;
        }
    }
}
