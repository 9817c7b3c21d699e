/*
 * Fetches the luminosity mask from the processing manager and hands it to a callback, which
 * receives null when the manager is null.
 */
using System;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Layers
{
    public class GetLuminosityMaskOperation : ProcessingOperation
    {
        private Action<MiplMaskImage> Action { get; set; }
        public GetLuminosityMaskOperation(Action<MiplMaskImage> action)
        {
            Action = action;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            var maskImage = processingManager?.GetLuminosityMask();
            Action?.Invoke(maskImage);
        }
    }
}
