/*
 * Queued command that hands a compressed mask to a layer. It keeps the caller's list itself rather
 * than a copy, so any changes made to that list before execution are what gets applied; a null
 * interface skips the call.
 */
using Common.Core.Interfaces;
using System.Collections.Generic;

namespace Common.Core.Operations.Layers
{
    public class SetMaskOperation : ProcessingOperation
    {
        uint _layerID;
        List<byte> _compressedMask;

        public SetMaskOperation(uint layerID, List<byte> compressedMask)
        {
            _layerID = layerID;
            _compressedMask = compressedMask;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetMask(_layerID, _compressedMask);
            }
        }
    }
}
