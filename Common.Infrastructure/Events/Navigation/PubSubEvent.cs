using Common.Infrastructure.Enums;
using Prism.Events;

namespace Common.Infrastructure.Events.Navigation
{
    /// <summary>
    /// Смена представления на панели основного модуля
    /// </summary>
    public class NavigationToModuleRightPanelEvent : PubSubEvent<NavigationToViewRightPanelEnum>
    { }
    /// <summary>
    /// Сброс представления на панели
    /// </summary>
    public class ResetNavigationEvent : PubSubEvent
    { }
    /// <summary>
    /// Смена представления с одного модуля на другой
    /// </summary>
    public class NavigationToModuleEvent : PubSubEvent<NavigationToViewEnum>
    { }
}
