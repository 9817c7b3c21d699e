using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Aurora.RightPanel.Models
{
    /// <summary>
    /// Модель правой панели.
    /// </summary>
    public class RightPanelModel
    {
        /// <summary>
        /// Taken from the shared container, so all RightPanelModel instances publish through the
        /// same aggregator.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;

        public RightPanelModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        private void Init()
        {

        }

        /// <summary>
        /// Изменилась видимость панели со слоями
        /// </summary>
        public void LayersVisibilityChanged(bool state)
        {
            // Each method publishes on every call without comparing against the previous state;
            // deduplication happens only in the view model setters.
            _eventAggregator.GetEvent<LayersVisibilityChangedEvent>().Publish(state);
        }
        /// <summary>
        /// Изменилась видимость гистограммы
        /// </summary>
        public void HistogramVisibilityChanged(bool state)
        {
            _eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Publish(state);
        }

        /// <summary>
        /// Изменилась видимость окна Информации об изображении
        /// </summary>
        public void ImageInfoVisibilityChanged(bool state)
        {
            _eventAggregator.GetEvent<ImageInfoVisibilityChangedEvent>().Publish(state);
        }
    }
}
