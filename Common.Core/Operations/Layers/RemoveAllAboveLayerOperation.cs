/*
 * Removes every layer above the given layer ID through the processing manager, and does nothing
 * when the manager is null.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    class RemoveAllAboveLayerOperation : ProcessingOperation
    {
        public UInt32 LayerID { get; set; }

        public RemoveAllAboveLayerOperation(UInt32 id)
        {
            LayerID = id;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.RemoveAllAboveLayer(LayerID);
        }
    }
}
