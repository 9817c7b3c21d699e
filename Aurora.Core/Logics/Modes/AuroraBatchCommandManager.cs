/*
 * Supplies the batch family's two commands, each a bare CommandMediator made on first read and
 * reused afterwards.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    /// <summary>
    /// Show and close are plain mediators, so their behaviour comes from subscribers elsewhere.
    /// </summary>
    public class AuroraBatchCommandManager : BatchCommandManager
    {
        /// <summary>
        /// The constructor is internal, so only code in this assembly, such as the command mediator
        /// container, can create this manager.
        /// </summary>
        internal AuroraBatchCommandManager()
        {
        }

        private CommandMediator _show;
        private CommandMediator _close;
        public override CommandMediator ShowBatch
        {
            // If a subclass stores null through the protected setter, the next read builds a
            // different instance, and callers holding the old one no longer share it with new
            // readers.
            get { return _show ?? (_show = new CommandMediator()); }
            protected set { _show = value; }
        }

        public override CommandMediator CloseBatch
        {
            get { return _close ?? (_close = new CommandMediator()); }
            protected set { _close = value; }
        }
    }
}
