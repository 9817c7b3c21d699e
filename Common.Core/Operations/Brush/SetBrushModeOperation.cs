/*
 * Queued command that sets the brush mode captured at construction, and does nothing when run with
 * a null processing interface.
 */
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Brush
{
    internal class SetBrushModeOperation : ProcessingOperation
    {
        private BrushModeEnum BrushMode { get; set; }

        public SetBrushModeOperation(BrushModeEnum brushMode)
        {
            BrushMode = brushMode;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetBrushMode(BrushMode);
            }
        }
    }
}
