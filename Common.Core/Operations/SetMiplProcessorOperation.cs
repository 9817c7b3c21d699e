/*
 * Swaps the manager's image processor for one given at construction. A null processor is rejected
 * at once with NullReferenceException, and Execute needs a non-null manager.
 */
using System;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations
{
    public class SetMiplProcessorOperation : ProcessingOperation
    {
        private MiplImageProcessor Processor { get; set; }
        public SetMiplProcessorOperation(MiplImageProcessor processor)
        {
            if (processor == null)
                throw new NullReferenceException();
            Processor = processor;
        }
        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager.SetMiplProcessor(Processor);
        }
    }
}
