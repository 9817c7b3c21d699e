using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Infrastructure.Logics;
using Prism.Events;
using System.Drawing;

namespace Common.Core.Services
{
    /// <summary>
    /// Manages picker
    /// </summary>
    public class PickerService
    {
        /// <summary>
        /// Resolved from the shared event container rather than injected.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        private readonly PickerManager _pickerManager;
        private readonly ILayersManager _layersManager;

        public PickerService(PickerManager pickerManager, ILayersManager layersManager)
        {
            _pickerManager = pickerManager;
            _layersManager = layersManager;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        /// <summary>
        /// Update picker position
        /// </summary>
        public void UpdatePickerPosition(Point pixelPosition)
        {
            _pickerManager.UpdatePickerPosition(pixelPosition);
        }

        /// <summary>
        /// Starts updating pixel data for picker at picker position
        /// </summary>
        public void StartUpdate()
        {
            _pickerManager.StartUpdate();
        }

        /// <summary>
        /// Stops updating pixel data for picker at picker position
        /// </summary>
        public void StopUpdate()
        {
            _pickerManager.StopUpdate();
        }
    }
}
