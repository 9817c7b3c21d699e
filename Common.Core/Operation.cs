/*
 * Base type for queued work items run against a supplied manager.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;

namespace Common.Core
{
    public abstract class Operation<T>
    {
        public abstract void Execute(T operationManager);
    }
}
