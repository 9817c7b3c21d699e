/*
 * Queued command that resets the brush when executed; a null processing interface makes it a
 * no-op.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class ResetBrushOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.ResetBrush();
            }
        }
    }
}
