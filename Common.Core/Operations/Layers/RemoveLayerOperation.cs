/*
 * Removes the layer with the given ID through the processing manager, and does nothing when the
 * manager is null.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    class RemoveLayerOperation : ProcessingOperation
    {
        public UInt32 LayerID { get; set; }

        public RemoveLayerOperation(UInt32 layerID)
        {
            LayerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.RemoveLayer(LayerID);
        }
    }
}
