/*
 * Exposes the undo and redo commands as two separate CommandMediator instances, each built on the
 * first read of its property.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    /// <summary>
    /// Undo and redo are plain mediators created lazily and shared by every binding.
    /// </summary>
    public class AuroraHistoryCommandManager : HistoryCommandManager
    {
        private CommandMediator _undo;
        private CommandMediator _redo;
        public override CommandMediator Undo
        {
            get { return _undo ?? (_undo = new CommandMediator()); }
            protected set { _undo = value; }
        }

        public override CommandMediator Redo
        {
            get { return _redo ?? (_redo = new CommandMediator()); }
            protected set { _redo = value; }
        }

        /// <summary>
        /// The constructor is internal and does nothing, so creation is left to code in this
        /// assembly such as the container, and both fields stay null until a property is read.
        /// </summary>
        internal AuroraHistoryCommandManager()
        {
        }
    }
}
