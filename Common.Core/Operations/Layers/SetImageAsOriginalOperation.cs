/*
 * Hands the given image data to the processing manager as the new original image, and does nothing
 * when the manager is null.
 */
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Layers
{
    class SetImageAsOriginalOperation : ProcessingOperation
    {
        public MiplImageData MiplImageData { get; set; }
        public SetImageAsOriginalOperation(MiplImageData miplImageData)
        {
            MiplImageData = miplImageData;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetImageAsOriginal(MiplImageData);
        }
    }
}
