/*
 * Queued command that resets the clone-stamp brush when executed, and does nothing if the
 * processing interface is null.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class ResetCloneAndStampBrushOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.ResetCloneAndStampBrush();
            }
        }
    }
}
