/*
 * Queued command that cancels the clone-stamp brush when executed; with a null processing
 * interface it does nothing.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class CancelCloneAndStampBrushOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.CancelCloneAndStampBrush();
            }
        }
    }
}
