/*
 * Removes the mask of the layer with the given ID through the processing manager, and does nothing
 * when the manager is null.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    public class RemoveMaskOperation : ProcessingOperation
    {
        private UInt32 LayerID { get; set; }
        public RemoveMaskOperation(UInt32 layerID)
        {
            LayerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.RemoveMask(LayerID);
        }
    }
}
