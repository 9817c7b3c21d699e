/*
 * Asks the processing manager to create a mask on an adjustment layer from a single float value.
 * The call is skipped when no manager is given.
 */
using Common.Core.Interfaces;
using System;

namespace Common.Core.Operations.Layers
{
    class CreateMaskWithSizeOperation : ProcessingOperation
    {
        public UInt32 AdjustmentLayerID { get; set; }
        public float Value { get; set; }

        public CreateMaskWithSizeOperation(UInt32 adjustmentLayerID, float value)
        {
            AdjustmentLayerID = adjustmentLayerID;
            Value = value;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.CreateMaskWithSize(AdjustmentLayerID, Value);
            }
        }
    }
}
