/*
 * Pastes a mask onto the layer with the given ID through the processing manager, and does nothing
 * when the manager is null.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    class PasteMaskOperation : ProcessingOperation
    {
        private UInt32 LayerID { get; set; }
        public PasteMaskOperation(UInt32 layerID)
        {
            LayerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.PasteMask(LayerID);
        }
    }
}
