/*
 * Offers a LayoutSelectionActiveChanged event carrying the new active flag, raised through the
 * private RaiseLayoutSelectionActiveChanged. Construction takes the shared event aggregator and
 * calls Init, which registers no handlers.
 */
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Logics;
using System;
using Prism.Events;
using Common.Core.DataModels.Parameters;

namespace Aurora.Filters.Models
{
    internal class LayoutSelectionModel
    {
        public event Action<bool> LayoutSelectionActiveChanged;

        private readonly IEventAggregator _eventAggregator;

        public LayoutSelectionModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        private void Init()
        {
        }

        private void RaiseLayoutSelectionActiveChanged(bool isLayoutSelectionActive)
        {
            LayoutSelectionActiveChanged?.Invoke(isLayoutSelectionActive);
        }
    }
}
