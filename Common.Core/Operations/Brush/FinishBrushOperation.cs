/*
 * Queued command that finishes the brush when executed, and does nothing if the processing
 * interface is null.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class FinishBrushOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.FinishBrush();
            }
        }
    }
}
