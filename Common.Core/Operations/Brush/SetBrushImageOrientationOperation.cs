/*
 * Queued command that sets the brush image orientation captured at construction. The value applied
 * is the one current when the command was made, and a null interface makes it a no-op.
 */
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Brush
{
    internal class SetBrushImageOrientationOperation : ProcessingOperation
    {
        private ImageOrientationEnum ImageOrientation { get; set; }

        public SetBrushImageOrientationOperation(ImageOrientationEnum imageOrientation)
        {
            ImageOrientation = imageOrientation;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetBrushImageOrientation(ImageOrientation);
            }
        }
    }
}
