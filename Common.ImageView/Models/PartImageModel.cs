using Common.Core.DataModels;
using Common.Core.Interfaces;
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Common.ImageView.Models
{
    /// <summary>
    /// Модель части изображения.
    /// </summary>
    public class PartImageModel
    {
        /// <summary>
        /// Обрабатываемое изображение.
        /// </summary>
        IImageDocument _imageDocument;

        /// <summary>
        /// Событие изменения измененного изображения.
        /// </summary>
        public Action<BitmapSource> ImageCurrentChanged;

        /// <summary>
        /// Событие изменения исходного изображения.
        /// </summary>
        public Action<BitmapSource> ImageOriginalChanged;

        /// <summary>
        /// Событие изменения размера области обработки изображения.
        /// </summary>
        public Action<Size> PartImageSizeChanged;

        /// <summary>
        /// Событие изменения изображения.
        /// </summary>
        public Action<bool> PartImagesVisibleChanged;

        /// <summary>
        /// Событие запроса размера элемента отображения.
        /// </summary>
        public Func<Size> GetSizeView;

        /// <summary>
        /// Событие запуска действия с элементом.
        /// </summary>
        public void ImageStartChange()
        {
            // Any start or stop of an action hides the part images first; they reappear only when
            // a matching zoomed original arrives.
            StartMove();
        }

        /// <summary>
        /// Событие окончание действия с элементом.
        /// </summary>
        public void ImageStopChange()
        {
            StopMove();
        }

        /// <summary>
        /// Событие изменения размера отображения.
        /// </summary>
        /// <param name="size">Новый размер.</param>
        public void GridSizeChanged(Size size)
        {
            StopMove();
        }

        /// <summary>
        /// Обработчик события масштабирования.
        /// </summary>
        /// <param name="scale">Масштаб.</param>
        public void OnScaleChanged(double scale)
        {
            StopMove();
        }

        /// <summary>
        /// Загрузить модель.
        /// </summary>
        /// <param name="imageDocument">Обрабатываемое изображение.</param>
        public void LoadModel(IImageDocument imageDocument)
        {
            _imageDocument = imageDocument;

            if (_imageDocument == null)
                return;

            _imageDocument.ImageStorage.ImageState.ImagesGridSizeChanged += OnImagesGridSizeChanged;
            _imageDocument.ImageStorage.ImageOriginalZoomChanged += OnImageOriginalZoomChanged;
            _imageDocument.ImageStorage.ImageState.ScaleChanged += OnScaleChanged;
            _imageDocument.ImageStorage.ImageState.ImageUpdated += OnImageUpdated;
            _imageDocument.ImageStorage.ImageState.ImageUpdating += OnImageUpdating;

            SetCurrentValues();
        }

        /// <summary>
        /// Выгрузить модель.
        /// </summary>
        public void UnloadModel()
        {
            if (_imageDocument == null)
                return;

            _imageDocument.ImageStorage.ImageState.ImagesGridSizeChanged -= OnImagesGridSizeChanged;
            _imageDocument.ImageStorage.ImageOriginalZoomChanged -= OnImageOriginalZoomChanged;
            _imageDocument.ImageStorage.ImageState.ScaleChanged -= OnScaleChanged;
            _imageDocument.ImageStorage.ImageState.ImageUpdated -= OnImageUpdated;
            _imageDocument.ImageStorage.ImageState.ImageUpdating -= OnImageUpdating;

            _imageDocument = null;
        }

        /// <summary>
        /// Установить текущие значения.
        /// </summary>
        void SetCurrentValues()
        {
            RaisePartImagesVisibleChanged(false);
            // Called before the null check in RaisePartImageSizeChanged could help:
            // SetCurrentValues dereferences _imageDocument, so it runs only after LoadModel
            // confirmed a document.
            RaisePartImageSizeChanged(_imageDocument.ImageStorage.ImageState.ImageStateInfo.ImagesGridSize);

            StopMove();
        }

        /// <summary>
        /// Обработчик события изменения размера области обработки изображения.
        /// </summary>
        /// <param name="size">Размер области обработки изображения.</param>
        void OnImagesGridSizeChanged(Size size)
        {
            RaisePartImageSizeChanged(size);
        }

        /// <summary>
        /// Обработчик события масштабирования изображения.
        /// </summary>
        /// <param name="imageVary">Вариация.</param>
        void OnImageOriginalZoomChanged(ImageVary imageVary)
        {
            if (_imageDocument == null)
                return;
            if (imageVary == null)
                return;

            // A zoomed variant is shown only if its processed rect still equals the visible rect;
            // a result for an older view position or scale is dropped.
            if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() == imageVary.ProcessedRect)
            {
                RaiseImageOriginalChanged(imageVary.Image);
                // Visibility is turned on after the image is set, so the parts never appear
                // showing the previous bitmap.
                RaisePartImagesVisibleChanged(true);
            }
        }

        /// <summary>
        /// Обработчик события начала обновления изображения.
        /// </summary>
        private void OnImageUpdating()
        {
            StartMove();
        }

        /// <summary>
        /// Обработчик события обновления изображения.
        /// </summary>
        private void OnImageUpdated()
        {
            StopMove();
        }

        /// <summary>
        /// Вызвать событие изменения исходного изображения.
        /// </summary>
        /// <param name="image">Исходное изображение.</param>
        void RaiseImageOriginalChanged(BitmapSource image)
        {
            ImageOriginalChanged?.Invoke(image);
        }

        /// <summary>
        /// Вызвать событие видимости частей изображения.
        /// </summary>
        /// <param name="IsVisible">Видимость частей.</param>
        void RaisePartImagesVisibleChanged(bool IsVisible)
        {
            PartImagesVisibleChanged?.Invoke(IsVisible);
        }

        /// <summary>
        /// Вызвать событие изменения размера области обработки изображения.
        /// </summary>
        /// <param name="size">Размер области обработки изображения.</param>
        void RaisePartImageSizeChanged(Size size)
        {
            if (_imageDocument == null)
                return;

            PartImageSizeChanged?.Invoke(size);
        }

        /// <summary>
        /// Начать перемещение изображения.
        /// </summary>
        void StartMove()
        {
            RaisePartImagesVisibleChanged(false);
            // Null-conditional so the size and scale handlers can run after UnloadModel without
            // throwing.
            _imageDocument?.MoveManager.StartMoveImage();
        }

        /// <summary>
        /// закончить перемещение изображения.
        /// </summary>
        void StopMove()
        {
            RaisePartImagesVisibleChanged(false);
            _imageDocument?.MoveManager.StopMoveImage();
        }
    }
}
