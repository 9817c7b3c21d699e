/*
 * Runs an optional caller-supplied action with the processing manager, which may be null, when
 * executed. With no action it does nothing.
 */
using System;
using Common.Core.DataModels;
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    class PauseOperation : ProcessingOperation
    {
        private Action<IProcessingExtended> Action { get; set; }
        public PauseOperation(Action<IProcessingExtended> action = null)
        {
            Action = action;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            Action?.Invoke(processingManager);
        }
    }
}
