/*
 * Queued command that prepares clone-stamp for the given rectangle and size, always passing true
 * as the third argument, and sends the returned image to the callback. If the processing interface
 * is null, the callback receives null.
 */
using Common.Core.Interfaces;
using CyraTo;
using System;
using System.Drawing;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class PrepareCloneAndStampOperation : ProcessingOperation
    {
        Action<MiplImage> Action { get; set; }
        Size ImageSize { get; set; }
        Rectangle ImageRect { get; set; }

        public PrepareCloneAndStampOperation(Rectangle imageRect, Size imageSize, Action<MiplImage> action)
        {
            ImageSize = imageSize;
            ImageRect = imageRect;
            Action = action;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            var image = processingManager?.PrepareCloneAndStamp(ImageRect, ImageSize, true);
            Action?.Invoke(image);
        }
    }
}
