using Common.Core.Interfaces;
using Common.ImageView.Interfaces;
using Common.Infrastructure.Events;
using Prism.Events;
using System;

namespace Common.ImageView.Models
{
    /// <summary>
    /// Класс отображения сравнения.
    /// </summary>
    public class CompareVisibilityModel
    {
        /// <summary>
        /// Глобальная шина событий.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Обрабатываемоее изображение.
        /// </summary>
        IImageDocument _imageDocument;

        /// <summary>
        /// Возможность сравнения.
        /// </summary>
        bool _isCanCompare;

        /// <summary>
        /// Возможность быстрого сравнения.
        /// </summary>
        bool _isCanQuickCompare;

        /// <summary>
        /// Событие видимости сравнения изменилась.
        /// </summary>
        public event Action<bool> CompareVisibilityChanged;

        /// <summary>
        /// Событие видимости быстрого сравнения изменилась.
        /// </summary>
        public event Action<bool> QuickCompareVisibilityChanged;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public CompareVisibilityModel()
        {
            _eventAggregator = Infrastructure.Logics.EventContainer.EventInstance.EventAggregator;

            Init();
        }

        /// <summary>
        /// Загрузить модель.
        /// </summary>
        /// <param name="controlSettings">Настройки управления.</param>
        /// <param name="document">Обрабатываемое изображение.</param>
        public void LoadModel(IControlSettings controlSettings, IImageDocument document)
        {
            // The document is stored before the null check, so a null document also clears the
            // previous one without unsubscribing from it.
            _imageDocument = document;

            if (_imageDocument == null)
                return;

            // Subscribing again without UnloadModel in between adds a second handler, and each
            // change is then reported twice.
            _imageDocument.ImageStorage.ImageState.IsCompareVisibleChanged += OnImageCompareVisibilityChanged;

            _isCanCompare = controlSettings.IsCanCompare;
            _isCanQuickCompare = controlSettings.IsCanQuickCompare;

            // Loading always resets the compare view to hidden, whatever state the document had.
            SetCurrentValues();
        }

        /// <summary>
        /// Выгрузить модель.
        /// </summary>
        public void UnloadModel()
        {
            if (_imageDocument == null)
                return;

            _imageDocument.ImageStorage.ImageState.IsCompareVisibleChanged -= OnImageCompareVisibilityChanged;

            _imageDocument = null;
        }

        /// <summary>
        /// Инициализация.
        /// </summary>
        void Init()
        {
            // Subscribed once per instance with a weak reference (keepSubscriberReferenceAlive
            // false), so the subscription does not keep this model alive and is never removed by
            // UnloadModel.
            _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().
                Subscribe(OnImageQuickCompareVisibilityChanged, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// Установить текущие значения.
        /// </summary>
        void SetCurrentValues()
        {
            _imageDocument.ImageStorage.ImageState.SetIsCompareVisible(false);
        }

        /// <summary>
        /// Обработать событие изменения видимости сравнения.
        /// </summary>
        /// <param name="isVisible">Видимость.</param>
        void OnImageCompareVisibilityChanged(bool isVisible)
        {
            // Changes are still received when compare is disabled; they are just not passed on.
            if (_isCanCompare == true)
                RaiseCompareVisibilityChanged(isVisible);
        }

        /// <summary>
        /// Обработать событие изменения видимости быстрого сравнения.
        /// </summary>
        /// <param name="isVisible"></param>
        void OnImageQuickCompareVisibilityChanged(bool isVisible)
        {
            // Quick compare comes from the global event bus, not from the document, so it fires
            // for any document even after UnloadModel.
            if (_isCanQuickCompare == true)
                RaiseQuickCompareVisibilityChanged(isVisible);
        }

        /// <summary>
        /// Вызвать событие видимости сравнения изменилась.
        /// </summary>
        /// <param name="isVisible">Видимость.</param>
        void RaiseCompareVisibilityChanged(bool isVisible)
        {
            CompareVisibilityChanged?.Invoke(isVisible);
        }

        /// <summary>
        /// Вызвать событие видимости быстрого сравнения изменилась.
        /// </summary>
        /// <param name="isVisible">Видимость.</param>
        void RaiseQuickCompareVisibilityChanged(bool isVisible)
        {
            QuickCompareVisibilityChanged?.Invoke(isVisible);
        }
    }
}
