/*
 * Queued command that reads the full clone-stamp result and hands it to the callback. With a null
 * processing interface the callback still runs and receives null.
 */
using Common.Core.Interfaces;
using CyraTo;
using System;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class CompleteCloneAndStampOperation : ProcessingOperation
    {
        Action<MiplImage> Action { get; set; }

        public CompleteCloneAndStampOperation(Action<MiplImage> action)
        {
            Action = action;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            var image = processingManager?.GetCloneAndStampFullResult();
            Action?.Invoke(image);
        }
    }
}
