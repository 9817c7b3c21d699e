using System;

namespace Common.Infrastructure.Mediators.Base
{
    /// <summary>
    /// Holds a command whose action and can-execute check take no parameter; the plain form of
    /// ParametricCommandMediator.
    /// </summary>
    public class CommandMediator
    {
        public virtual Action ActionExecute { get; set; }
        public virtual Func<bool> FunctionCanExecute { get; set; }
        public virtual void Execute()
        {
            // Executing with no action assigned does nothing rather than throwing.
            ActionExecute?.Invoke();
        }
        public virtual bool CanExecute()
        {
            // With no check assigned, the command counts as executable, so it stays enabled by
            // default.
            return FunctionCanExecute?.Invoke() ?? true;
        }

        /// <summary>
        /// For subclasses that override Execute and CanExecute: points the delegates at them, so
        /// callers that take FunctionCanExecute or ActionExecute reach the subclass's checks.
        /// </summary>
        protected void Init()
        {
            ActionExecute = Execute;
            FunctionCanExecute = CanExecute;
        }
    }
}
