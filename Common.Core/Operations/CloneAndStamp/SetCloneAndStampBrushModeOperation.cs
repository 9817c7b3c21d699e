/*
 * Queued command that sets the clone-stamp brush mode captured at construction; it does nothing
 * when run with a null processing interface.
 */
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class SetCloneAndStampBrushModeOperation : ProcessingOperation
    {
        private BrushModeEnum BrushMode { get; set; }

        public SetCloneAndStampBrushModeOperation(BrushModeEnum brushMode)
        {
            BrushMode = brushMode;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetCloneAndStampBrushMode(BrushMode);
            }
        }
    }
}
