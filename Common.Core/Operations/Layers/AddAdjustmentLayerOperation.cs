/*
 * Adds an adjustment layer with a caller-chosen ID, either at the default position or after a
 * given layer when one is specified.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    class AddAdjustmentLayerOperation : ProcessingOperation
    {
        public UInt32 NewLayerID { get; set; }
        public UInt32? InsertAfterLayerID { get; set; }
        public AddAdjustmentLayerOperation(UInt32 id, UInt32? insertAfterLayerID = null)
        {
            NewLayerID = id;
            InsertAfterLayerID = insertAfterLayerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // A null InsertAfterLayerID selects the overload without a position. Otherwise its
            // value is unwrapped and passed as the layer to insert after.
            if (InsertAfterLayerID == null)
                processingManager?.AddAdjustmentLayer(NewLayerID);
            else
                processingManager?.AddAdjustmentLayer(NewLayerID, (UInt32)InsertAfterLayerID);
        }
    }
}
