/*
 * Holds two layer IDs, the layer being moved and the layer it is moved over; nothing checks that
 * they differ.
 */
namespace Common.Core.DataModels.Parameters
{
    public class LayerMovedParameters
    {
        public uint MovedLayerID { get; set; }
        public uint MovedOverLayerID { get; set; }

        public LayerMovedParameters(
            uint movedLayerID,
            uint movedOverLayerID)
        {
            MovedLayerID = movedLayerID;
            MovedOverLayerID = movedOverLayerID;
        }
    }
}
