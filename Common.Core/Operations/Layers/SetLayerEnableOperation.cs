/*
 * Queued command that enables or disables a layer when executed, returning early with a null
 * processing interface. Both values have public setters, so they can still change until the
 * command runs.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    internal class SetLayerEnableOperation : ProcessingOperation
    {
        public uint LayerID { get; set; }
        public bool IsLayerEnable { get; set; }

        public SetLayerEnableOperation(uint layerID, bool isLayerEnable)
        {
            LayerID = layerID;
            IsLayerEnable = isLayerEnable;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
            {
                return;
            }

            processingManager.SetLayerEnabled(LayerID, IsLayerEnable);
        }
    }
}
