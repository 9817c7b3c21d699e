/*
 * Tells the processing manager to apply density and feather now, with no arguments.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    class ForceDensityFeatherApplyingOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ForceDensityFeatherApplying();
        }
    }
}
