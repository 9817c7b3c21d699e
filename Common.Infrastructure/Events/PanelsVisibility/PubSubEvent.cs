/*
 * Prism event-aggregator events, each passing one bool to subscribers when the filters, presets,
 * right or combined panels change visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    public class FiltersPanelVisibilityChanged : PubSubEvent<bool>{ } 
    public class PanelsVisibilityChanged : PubSubEvent<bool>{ } 
    public class RightPanelVisibilityChanged : PubSubEvent<bool> { }
    public class PresetsPanelVisibilityChanged : PubSubEvent<bool> { }
}
