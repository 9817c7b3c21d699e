using Common.Core.Events.DocumentEvents;
using System;
using Prism.Events;
using Common.Core.DataModels;

namespace Common.ImageView.Models
{
    class ProcessingStateModel
    {
        /// <summary>
        /// Глобальная шина событий.
        /// </summary>
        readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Событие изменения состояния обработки изображения.
        /// </summary>
        public event Action<bool> ImageProcessingStateChanged;

        /// <summary>
        /// Идет обработка.
        /// </summary>
        bool _rendering;

        /// <summary>
        /// Закончена загрузка.
        /// </summary>
        bool _loaded = true;

        public ProcessingStateModel()
        {
            _eventAggregator = Infrastructure.Logics.EventContainer.EventInstance.EventAggregator;
            Init();
        }

        /// <summary>
        /// Инициализация.
        /// </summary>
        void Init()
        {
            _eventAggregator.GetEvent<RenderStarted>().Subscribe(OnRenderStarted, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<RenderFinished>().Subscribe(OnRenderFinished, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<ImageLoadStateChanged>().Subscribe(OnImageLoadStateChanged, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// Обработчик изменения загрузки изображения.
        /// </summary>
        /// <param name="loadState">Состояние загрузки изображения.</param>
        void OnImageLoadStateChanged(ImageLoadState loadState)
        {
            // Any state other than Full counts as still loading.
            _loaded = loadState.Equals(ImageLoadState.Full);

            // Full load during rendering keeps the busy state; OnRenderFinished will clear it.
            if(_rendering == true && _loaded == true)
                return;

            // Outside that case the busy flag follows only loading, so a partial load reports true
            // and a full load reports false even if rendering had not signalled.
            RaiseImageProcessingStateChanged(!_loaded);
        }

        /// <summary>
        /// Обработчик запуска обработки.
        /// </summary>
        void OnRenderStarted()
        {
            _rendering = true;
            RaiseImageProcessingStateChanged(_rendering);
        }

        /// <summary>
        /// Обработчик завершения обработки.
        /// </summary>
        void OnRenderFinished()
        {
            _rendering = false;

            // While the image is still loading, render end does not clear the busy state; the next
            // Full load state does.
            if (_loaded == true)
                RaiseImageProcessingStateChanged(_rendering);
        }

        /// <summary>
        /// Вызвать событие изменения состояния обработки изображения.
        /// </summary>
        /// <param name="isProcessing">Идет обработка.</param>
        void RaiseImageProcessingStateChanged(bool isProcessing)
        {
            ImageProcessingStateChanged?.Invoke(isProcessing);
        }
    }
}
