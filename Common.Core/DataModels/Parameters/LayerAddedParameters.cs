/*
 * Carries a layer together with the ID of the layer it comes after; both are stored as passed.
 */
using Common.Core.Interfaces;

namespace Common.Core.DataModels.Parameters
{
    public class LayerAddedParameters
    {
        public ILayer Layer { get; set; }
        public uint AfterLayerID { get; set; }

        public LayerAddedParameters(ILayer layer, uint afterLayerID)
        {
            Layer = layer;
            AfterLayerID = afterLayerID;
        }
    }
}
