/*
 * Holds three IDs for a filter move: the layer, the filter being moved, and the filter it is moved
 * over; all three are stored without validation.
 */
namespace Common.Core.DataModels.Filters
{
    public class FilterMovedParameters
    {
        public uint LayerID { get; set; }
        public uint MovedFilterID { get; set; }
        public uint MovedOverFilterID { get; set; }

        public FilterMovedParameters(
            uint layerID,
            uint movedFilterID,
            uint movedOverFilterID)
        {
            LayerID = layerID;
            MovedFilterID = movedFilterID;
            MovedOverFilterID = movedOverFilterID;
        }
    }
}
