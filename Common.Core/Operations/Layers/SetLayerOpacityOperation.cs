/*
 * Queued command that sets a layer's opacity, narrowing the stored double to float at execution; a
 * null processing interface makes it a no-op.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    internal class SetLayerOpacityOperation : ProcessingOperation
    {
        public uint LayerID { get; set; }
        public double Opacity { get; set; }

        public SetLayerOpacityOperation(uint id, double opacity)
        {
            LayerID = id;
            Opacity = opacity;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetLayerOpacity(LayerID, (float)Opacity);
            }
        }
    }
}
