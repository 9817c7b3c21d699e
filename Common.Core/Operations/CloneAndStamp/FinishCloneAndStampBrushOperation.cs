using Common.Core.Interfaces;
using System;
using System.Windows.Media.Imaging;

namespace Common.Core.Operations.CloneAndStamp
{
    /// <summary>
    /// Queued command that finishes the clone-stamp brush and hands the finished image to the
    /// callback, when there is one.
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
                if (Action != null)
                {
                    // The finished image goes to the caller as a bitmap; the copy read for it is
                    // released here.
                    using (var image = processingManager.GetCloneAndStampFullResult())
                    {
                        Action(image?.GetImage());
                    }
                }
            }
        }
    }
}
