/*
 * Serves as the base for operations whose Execute receives an IProcessingExtended processing
 * manager.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    public abstract class ProcessingOperation : Operation<IProcessingExtended>
    {
        protected ProcessingOperation()
        {
        }
    }
}
