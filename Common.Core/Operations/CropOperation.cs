/*
 * Records a crop adjustment and, when executed, passes it to the processing manager as the crop
 * description. A null adjustment is kept as null and still sent to the manager.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    public class CropOperation : ProcessingOperation
    {
        public ICropAdjustment CropAdjustment { get; set; }
        public CropOperation(ICropAdjustment cropAdjustment)
        {
            if (cropAdjustment == null)
            {
                CropAdjustment = null;
                return;
            }
            // Takes a snapshot of the four crop values in a new object, so reassigning properties
            // on the caller's adjustment afterwards does not change what Execute sends.
            CropAdjustment = new DataModels.CropAdjustment()
            {
                CropAngle = cropAdjustment.CropAngle,
                CropLocation = cropAdjustment.CropLocation,
                CropCenter = cropAdjustment.CropCenter,
                CropSize = cropAdjustment.CropSize,
            };
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetCropDescription(CropAdjustment);
        }
    }
}
