/*
 * Queued command that adds one stroke point to the brush. Point is a struct stored by value, so
 * the caller's later changes do not affect it.
 */
using Common.Core.Interfaces;
using System.Windows;

namespace Common.Core.Operations.Brush
{
    internal class StrokeOperation : ProcessingOperation
    {
        private Point Point { get; set; }

        public StrokeOperation(Point point)
        {
            Point = point;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.Stroke(Point);
            }
        }
    }
}
