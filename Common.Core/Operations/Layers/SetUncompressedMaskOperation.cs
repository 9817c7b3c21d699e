/*
 * Queued command that sets a layer's mask from an uncompressed mask image, through the SetMask
 * overload for that type. The image is kept as given, and a null interface skips the call.
 */
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Layers
{
    public class SetUncompressedMaskOperation : ProcessingOperation
    {
        uint _layerID;
        MiplMaskImage _mask;

        public SetUncompressedMaskOperation(uint layerID, MiplMaskImage mask)
        {
            _layerID = layerID;
            _mask = mask;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetMask(_layerID, _mask);
            }
        }
    }
}
