/*
 * Queued command that turns the hot-pixel display on or off when executed, or does nothing with a
 * null processing interface.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    internal class SetShowHotPixelsOperation : ProcessingOperation
    {
        public bool Show { get; set; }

        public SetShowHotPixelsOperation(bool show)
        {
            Show = show;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetShowHotPixels(Show);
            }
        }
    }
}
