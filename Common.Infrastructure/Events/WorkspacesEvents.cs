using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Published after the list of workspaces was added to, removed from or reloaded.
    /// </summary>
    public class WorkspacesListChangedEvent : PubSubEvent { }
}
