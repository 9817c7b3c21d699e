/*
 * Queued command that previews clone-stamp at a point copied by value at construction; a null
 * processing interface makes execution a no-op.
 */
using Common.Core.Interfaces;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class PreviewCloneAndStampOperation : ProcessingOperation
    {
        Point Point { get; set; }

        public PreviewCloneAndStampOperation(Point point)
        {
            Point = point;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.PreviewCloneAndStamp(Point);
            }
        }
    }
}
