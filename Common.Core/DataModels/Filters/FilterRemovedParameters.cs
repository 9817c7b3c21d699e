/*
 * Bundles a layer ID and a filter ID into one argument object; both are stored as passed.
 */
namespace Common.Core.DataModels.Filters
{
    public class FilterRemovedParameters
    {
        public uint LayerID { get; set; }
        public uint FilterID { get; set; }

        public FilterRemovedParameters(
            uint layerID,
            uint filterID)
        {
            LayerID = layerID;
            FilterID = filterID;
        }
    }
}
