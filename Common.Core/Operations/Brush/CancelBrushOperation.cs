/*
 * Queued command that cancels the current brush when executed, or does nothing if the processing
 * interface is null.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class CancelBrushOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.CancelBrush();
            }
        }
    }
}
