/*
 * Holds an assignable action and a can-execute check. Execute does nothing when no action is set,
 * and CanExecute returns true when no check is set.
 */
using System;

namespace Common.Infrastructure.Mediators.Base
{
    public class ParametricCommandMediator<T>
    {
        public virtual Action<T> ActionExecute { get; set; }
        public virtual Func<bool> FunctionCanExecute { get; set; }
        public virtual void Execute(T parameter)
        {
            ActionExecute?.Invoke(parameter);
        }
        public virtual bool CanExecute()
        {
            return FunctionCanExecute?.Invoke() ?? true;
        }
    }
}
