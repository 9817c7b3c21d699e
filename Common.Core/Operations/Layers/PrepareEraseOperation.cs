/*
 * Asks the processing manager to prepare an erase and passes the returned image to a callback,
 * which receives null when there is no manager.
 */
using System;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Layers
{
    class PrepareEraseOperation : ProcessingOperation
    {
        private Action<MiplImage> Action { get; set; }

        public PrepareEraseOperation(Action<MiplImage> action)
        {
            Action = action;
        }
        public override void Execute(IProcessingExtended processingManager)
        {
            var image = processingManager?.PrepareErase();
            Action?.Invoke(image);
        }
    }
}
