/*
 * Queued command that sets optional data on a named parameter of one effect in an adjustment
 * layer. The layer ID, effect ID, parameter name and data object are passed unchanged at
 * execution, and their public setters let them change until then. A null processing interface
 * skips the call.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    internal class SetOptionalDataParameterOperation : ProcessingOperation
    {
        public uint AdjustmentLayerID { get; set; }
        public uint EffectID { get; set; }
        public string ParameterName { get; set; }
        public object NewOptionalData { get; set; }

        public SetOptionalDataParameterOperation(uint adjustmentLayerID, uint effectID, 
            string parameterName, object newOptionalData)
        {
            AdjustmentLayerID = adjustmentLayerID;
            EffectID = effectID;
            ParameterName = parameterName;
            NewOptionalData = newOptionalData;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetParameterOptionalData(AdjustmentLayerID,
                    EffectID, ParameterName, NewOptionalData);
            }
        }
    }
}
