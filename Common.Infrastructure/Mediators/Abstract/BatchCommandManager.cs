using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Commands that show and close batch processing; each is set by a concrete subclass.
    /// </summary>
    public abstract class BatchCommandManager
    {
        public abstract CommandMediator ShowBatch { get; protected set; }
        public abstract CommandMediator CloseBatch { get; protected set; }
    }
}
