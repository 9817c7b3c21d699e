/*
 * Queued command that starts the brush when executed, or does nothing if the processing interface
 * is null.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class StartBrushOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.StartBrush();
            }
        }
    }
}
