/*
 * Queued command that sets the clone source point, stored by value at construction; a null
 * processing interface makes it a no-op.
 */
using Common.Core.Interfaces;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class SetClonePointOperation : ProcessingOperation
    {
        Point Point { get; set; }

        public SetClonePointOperation(Point point)
        {
            Point = point;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetClonePoint(Point);
            }
        }
    }
}
