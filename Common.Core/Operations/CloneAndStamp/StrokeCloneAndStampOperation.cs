/*
 * Queued command that adds one clone-stamp stroke point, copied by value at construction; a null
 * processing interface makes it a no-op.
 */
using Common.Core.Interfaces;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class StrokeCloneAndStampOperation : ProcessingOperation
    {
        Point Point { get; set; }

        public StrokeCloneAndStampOperation(Point point)
        {
            Point = point;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.StrokeCloneAndStamp(Point);
            }
        }
    }
}
