using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Undo and redo commands; each is set by a concrete subclass.
    /// </summary>
    public abstract class HistoryCommandManager
    {
        public abstract CommandMediator Undo { get; protected set; }
        public abstract CommandMediator Redo { get; protected set; }
    }
}
