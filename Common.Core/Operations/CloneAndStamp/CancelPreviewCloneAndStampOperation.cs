/*
 * Queued command that cancels the clone-stamp preview when executed, or does nothing if the
 * processing interface is null.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class CancelPreviewCloneAndStampOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.CancelPreviewCloneAndStamp();
            }
        }
    }
}
