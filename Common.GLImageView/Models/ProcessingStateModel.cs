/*
 * Combines render start/finish and image load state from the aggregator into a single processing
 * flag for the view. Starting a render reports true immediately. Processing is reported as
 * finished only once rendering has stopped and the image is fully loaded, which the _rendering and
 * _loaded flags track between events.
 */
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;

namespace Common.GLImageView.Models
{
    class ProcessingStateModel
    {
        #region Private Fields

        private readonly IEventAggregator _eventAggregator;
        private bool _rendering;
        #endregion

        #region Public Events
        public event Action<bool> ImageProcessingStateChanged;
        #endregion

        #region Constructors
        public ProcessingStateModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion

        public void OnImageLoadStateChanged(ImageLoadState loadState)
        {
            // Example: during a render, a Full load state raises nothing and the earlier true
            // stands, while any other load state raises true. With no render running, Full raises
            // false.
            _loaded = loadState.Equals(ImageLoadState.Full);
            if (_rendering && _loaded)
                return;

            RaiseImageProcessingStateChanged(!_loaded);
        }

        #region Private Fields
        /// <summary>
        /// Starts true, so a render that finishes before any load state arrives reports false.
        /// </summary>
        private bool _loaded = true;
        #endregion
        #region Methods
        private void Init()
        {
            _eventAggregator.GetEvent<RenderStarted>().Subscribe(OnRenderStarted, ThreadOption.UIThread);
            _eventAggregator.GetEvent<RenderFinished>().Subscribe(OnRenderFinished, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ImageLoadStateChanged>().Subscribe(OnImageLoadStateChanged, ThreadOption.UIThread);
        }
        #endregion

        #region EventHadlers
        private void OnRenderStarted()
        {
            _rendering = true;
            RaiseImageProcessingStateChanged(_rendering);
        }

        private void OnRenderFinished()
        {
            _rendering = false;
            // If the image is not fully loaded yet, the true already sent stays until a Full load
            // state arrives.
            if(_loaded)
                RaiseImageProcessingStateChanged(_rendering);
        }




        #endregion
        #region Raises
        private void RaiseImageProcessingStateChanged(bool isProcessing)
        {
            ImageProcessingStateChanged?.Invoke(isProcessing);
        }
        #endregion
    }
}
