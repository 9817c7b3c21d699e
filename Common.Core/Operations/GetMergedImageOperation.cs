/*
 * Renders the current image at a requested size through a temporary Processing instance built on a
 * copy of the manager's image processor, then hands the image to a callback.
 */
using System;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Processing;
using Common.Infrastructure.Enums;
using CyraTo;

namespace Common.Core.Operations
{
    public class GetMergedImageOperation : ProcessingOperation
    {
        private Action<MiplImage> _action;
        private System.Drawing.Size _size;

        public GetMergedImageOperation(System.Drawing.Size size, Action<MiplImage> action)
        {
            _size = size;
            _action = action;
        }
        public override void Execute(IProcessingExtended processingManager)
        {
            MiplImage image = null;
            // The manager is dereferenced without a null check here, so a null manager throws
            // instead of being skipped. The using block disposes the temporary Processing before
            // the callback receives the image.
            using (var processing = new Processing.Processing(processingManager.CopyMiplImageProcessor(), 
                ProcessingTypeEnum.ProcessingStackApplyLow, new ProcessingSettings(System.Drawing.Color.AliceBlue,
                "*","*"), 
                processingManager.FlipRotateInfo))
            {
                image = processing.GetCurrentImage(_size);
            }
            _action?.Invoke(image);
        }
    }
}
