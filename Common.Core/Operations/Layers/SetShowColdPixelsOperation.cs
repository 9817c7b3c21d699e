/*
 * Queued command that turns the cold-pixel display on or off when executed, or does nothing with a
 * null processing interface.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    internal class SetShowColdPixelsOperation : ProcessingOperation
    {
        public bool Show { get; set; }

        public SetShowColdPixelsOperation(bool show)
        {
            Show = show;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetShowColdPixels(Show);
            }
        }
    }
}
