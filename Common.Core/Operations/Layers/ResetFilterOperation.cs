/*
 * Resets the parameters of the filter with the given ID through the processing manager, and does
 * nothing when the manager is null.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    class ResetFilterOperation : ProcessingOperation
    {
        public UInt32 FilterID { get; set; }
        public ResetFilterOperation(UInt32 filterID)
        {
            FilterID = filterID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ResetFilterParameters(FilterID);
        }
    }
}
