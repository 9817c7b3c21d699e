/*
 * Queued command that creates a brush controller for the layer ID fixed at construction; executing
 * it with a null processing interface does nothing.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class CreateBrushControllerOperation : ProcessingOperation
    {
        private uint LayerID { get; set; }

        public CreateBrushControllerOperation(uint layerID)
        {
            LayerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.CreateMiplBrushController(LayerID);
            }
        }
    }
}
