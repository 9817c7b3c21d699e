using System;
using System.Collections.Generic;

namespace Common.Infrastructure.Mediators
{
    /// <summary>
    /// Hands out the command mediator containers by the interface they are asked for
    /// (ICommonCommandMediatorContainer, ...). The start registers the application's containers
    /// before any view reads them; asking for one that was never registered gives null.
    /// </summary>
    public class CommandMediatorContainer
    {
        private static readonly Lazy<CommandMediatorContainer> _instance = new Lazy<CommandMediatorContainer>(() => new CommandMediatorContainer());

        private readonly Dictionary<Type, object> _mediators = new Dictionary<Type, object>();

        public static CommandMediatorContainer Instance => _instance.Value;

        private CommandMediatorContainer()
        {
        }

        /// <summary>
        /// Registers the container given under T; a later registration for the same T replaces
        /// it.
        /// </summary>
        public void Register<T>(T mediator) where T : class
        {
            lock (_mediators)
            {
                _mediators[typeof(T)] = mediator;
            }
        }

        public T GetMediator<T>() where T : class
        {
            lock (_mediators)
            {
                object mediator;
                return _mediators.TryGetValue(typeof(T), out mediator) ? mediator as T : null;
            }
        }
    }
}
