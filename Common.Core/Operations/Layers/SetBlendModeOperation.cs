/*
 * Applies a blend mode to the layer with the given ID through the processing manager. The call is
 * skipped when the manager is null.
 */
using System;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Layers
{
    class SetBlendModeOperation : ProcessingOperation
    {
        public UInt32 LayerID { get; set; }
        public BlendModeEnum BlendMode { get; set; }
        public SetBlendModeOperation(UInt32 layerID, BlendModeEnum blendMode)
        {
            LayerID = layerID;
            BlendMode = blendMode;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetBlendMode(LayerID, BlendMode);
        }
    }
}
