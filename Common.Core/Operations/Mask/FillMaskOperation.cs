/*
 * Fills the mask of the layer with the given ID through the processing manager, and does nothing
 * when the manager is null.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    class FillMaskOperation : ProcessingOperation
    {
        private UInt32 LayerID { get; set; }
        public FillMaskOperation(UInt32 layerID)
        {
            LayerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.FillMask(LayerID);
        }
    }
}
