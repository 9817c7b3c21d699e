/*
 * Subscribes, on construction, to image-add requests on the shared event aggregator, so that the
 * handler runs on the UI thread. It also has helpers that publish show-progress and hide-progress
 * events.
 */
using Prism.Events;

using Common.Infrastructure.DataModels;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;

namespace Common.LoadImage.Models
{
    public class ImageLoader
    {
        #region Member Variable

        protected readonly IEventAggregator _eventAggregator;

        #endregion

        #region Constructor and Destructor

        public ImageLoader()
        {
            // The aggregator comes from a shared container, so publishers elsewhere reach the same
            // events. It must be set before Init subscribes.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion

        #region Method

        private void Init()
        {
            // UIThread marshals the handler onto the UI thread whatever thread publishes the
            // request.
            _eventAggregator.GetEvent<ImageAddRequestEvent>().Subscribe(OnAddImages, ThreadOption.UIThread);  
        }

        private void OnAddImages(string imagePath)
        {
        }

        private void RaiseShowProgress(string message)
        {
            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(message, false));
        }

        private void RaiseHideProgress()
        {
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        #endregion
    }
}
