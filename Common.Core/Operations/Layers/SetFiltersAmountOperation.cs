/*
 * Queued command that sets a layer's filters amount. The double is narrowed to float only at
 * execution, so any rounding to float precision happens then, and a null interface skips the call.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    internal class SetFiltersAmountOperation : ProcessingOperation
    {
        public uint LayerID { get; set; }
        public double FiltersAmount { get; set; }

        public SetFiltersAmountOperation(uint id, double amount)
        {
            LayerID = id;
            FiltersAmount = amount;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetFiltersAmount(LayerID, (float)FiltersAmount);
            }
        }
    }
}
