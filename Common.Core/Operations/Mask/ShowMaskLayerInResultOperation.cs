/*
 * Asks the processing manager to show the mask of the given layer in the result, and does nothing
 * when the manager is null.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    public class ShowMaskLayerInResultOperation : ProcessingOperation
    {
        private UInt32 LayerID { get; set; }
        public ShowMaskLayerInResultOperation(UInt32 layerID)
        {
            LayerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ShowMaskLayerInResult(LayerID);
        }
    }
}
