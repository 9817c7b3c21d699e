using Common.Core.Interfaces;
using System;
using System.Windows.Media.Imaging;

namespace Common.Core.Operations.CloneAndStamp
{
    /// <summary>
    /// Queued command that finishes the clone-stamp brush.
    /// </summary>
    internal class FinishCloneAndStampBrushOperation : ProcessingOperation
    {
        public Action<BitmapSource> Action { get; private set; }

        public FinishCloneAndStampBrushOperation(Action<BitmapSource> action)
        {
            Action = action;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.FinishCloneAndStampBrush();
            }
        }
    }
}
