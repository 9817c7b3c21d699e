/*
 * Queued command that sets the stamp point, stored by value at construction, and does nothing with
 * a null processing interface.
 */
using Common.Core.Interfaces;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class SetStampPointOperation : ProcessingOperation
    {
        Point Point { get; set; }

        public SetStampPointOperation(Point point)
        {
            Point = point;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetStampPoint(Point);
            }
        }
    }
}
