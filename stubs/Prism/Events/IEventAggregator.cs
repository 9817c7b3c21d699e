// Stand-in for Prism.Events.IEventAggregator of the Prism library (not served by any package registry here).
namespace Prism.Events
{
    /// <summary>
    /// Hands out one shared instance of each event type.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
