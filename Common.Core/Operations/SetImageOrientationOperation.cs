/*
 * Passes a stored image orientation to the processing manager when executed, and does nothing when
 * the manager is null.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations
{
    public class SetImageOrientationOperation : ProcessingOperation
    {
        public ImageOrientationEnum ImageOrientationEnum { get; set; }
        public SetImageOrientationOperation(ImageOrientationEnum imageOrientationEnum)
        {
            ImageOrientationEnum = imageOrientationEnum;
        }
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetImageOrientation(ImageOrientationEnum);
        }
    }
}
