/*
 * Queued command that sets a layer's transform matrix. Unlike the brush setting commands, it keeps
 * the wrapper it was given instead of building its own; a null processing interface makes it a
 * no-op.
 */
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Layers
{
    internal class SetTransformMatrixOperation : ProcessingOperation
    {
        public uint LayerID { get; set; }
        public AffineTransformWrapper TransformWrapper { get; set; }

        public SetTransformMatrixOperation(uint id, AffineTransformWrapper transformWrapper)
        {
            LayerID = id;
            TransformWrapper = transformWrapper;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetTransformMatrix(LayerID, TransformWrapper);
            }
        }
    }
}
