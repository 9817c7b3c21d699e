/*
 * Tells listeners whether layout selection should be active; this is re-evaluated on each module
 * navigation and is true only for the Colorize, Drawing and HealBrush modules.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Aurora.Layers.Models
{
    internal class LayoutSelectionModel
    {
        private readonly IEventAggregator _eventAggregator;
        public event System.Action<bool> LayoutSelectionActiveChanged;

        public LayoutSelectionModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        private void Init()
        {
            // Handled on the UI thread with a weak Prism subscription.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
        }

        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            bool isModeAvailable = (view == NavigationToViewEnum.Colorize ||
                                    view == NavigationToViewEnum.Drawing ||
                                    view == NavigationToViewEnum.HealBrush);
            // Raised on every navigation even when the result is unchanged; nothing is raised
            // until the first navigation after construction.
            RaiseLayoutSelectionActiveChanged(isModeAvailable);
        }

        private void RaiseLayoutSelectionActiveChanged(bool isLayoutSelectionActive)
        {
            LayoutSelectionActiveChanged?.Invoke(isLayoutSelectionActive);
        }
    }
}
