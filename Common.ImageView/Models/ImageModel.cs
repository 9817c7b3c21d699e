using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Models.FlipRotate;
using System;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace Common.ImageView.Models
{
    /// <summary>
    /// Модель изображения.
    /// </summary>
    public class ImageModel
    {
        /// <summary>
        /// Обрабатываемое изображение.
        /// </summary>
        public IImageDocument _imageDocument;

        /// <summary>
        /// Событие изменения размера области обработки изображения.
        /// </summary>
        public Action<System.Drawing.Size> ImageSizeChanged;

        /// <summary>
        /// Событие изменения исходного изображения.
        /// </summary>
        public event Action<BitmapSource> ImageOriginalChanged;

        /// <summary>
        /// Событие изменения измененного изображения.
        /// </summary>
        public event Action<BitmapSource> ImageCurrentChanged;

        /// <summary>
        /// Информация о текущем повороте и отражении.
        /// </summary>
        public FlipRotateInfo FlipRotateInfo { get; set; }

        /// <summary>
        /// Загрузить модель.
        /// </summary>
        /// <param name="imageDocument">Обрабатываемое изображение.</param>
        public void LoadModel(IImageDocument imageDocument)
        {
            _imageDocument = imageDocument;

            if (_imageDocument == null)
                return;

            // Each LoadModel adds handlers; UnloadModel must run before loading another document
            // or events from the old one keep arriving.
            _imageDocument.ImageStorage.ImageCurrentChanged += OnImageCurrentChanged;
            _imageDocument.ImageStorage.ImageOriginalChanged += OnImageOriginalChanged;
            _imageDocument.ImageStorage.ImageState.ImageUpdated += OnImageUpdated;

            SetCurrentValues();
        }

        /// <summary>
        /// Выгрузить модель.
        /// </summary>
        public void UnloadModel()
        {
            if (_imageDocument == null)
                return;

            _imageDocument.ImageStorage.ImageCurrentChanged -= OnImageCurrentChanged;
            _imageDocument.ImageStorage.ImageOriginalChanged -= OnImageOriginalChanged;
            _imageDocument.ImageStorage.ImageState.ImageUpdated -= OnImageUpdated;

            _imageDocument = null;
        }

        /// <summary>
        /// Установить текущие значения.
        /// </summary>
        void SetCurrentValues()
        {
            if (_imageDocument == null)
                return;
            if (_imageDocument.ImageStorage == null)
                return;

            // Original is raised before current, so listeners get the size (raised inside
            // OnImageOriginalChanged) before the current image arrives.
            OnImageOriginalChanged(_imageDocument.ImageStorage.ImageOriginal);
            OnImageCurrentChanged(_imageDocument.ImageStorage.ImageCurrent);

            // Refreshed on every ImageUpdated, so FlipRotateInfo follows the manager's latest
            // value rather than a copy taken at load.
            FlipRotateInfo = _imageDocument.FlipRotateImageManager.FlipRotateInfo;
        }

        /// <summary>
        /// Обработчик события изменения исходного изображения.
        /// </summary>
        /// <param name="imageVary">Вариация.</param>
        private void OnImageOriginalChanged(ImageVary imageVary)
        {
            // A null variant raises neither the image nor the size event; listeners keep the
            // previous values.
            if (imageVary != null)
            {
                RaiseImageOriginalChanged(imageVary.Image);

                // The size comes from the storage info, not from the bitmap, so it may differ from
                // the pixel size of imageVary.Image.
                var size = _imageDocument.ImageStorage.ImageInfo.CurrentImageSize;
                RaiseImageSizeChanged(new Size(size.Width, size.Height));
            }
        }

        /// <summary>
        /// Обработчик события обновления состояния отображения изображения.
        /// </summary>
        private void OnImageUpdated() 
        {
            SetCurrentValues();
        }

        /// <summary>
        /// Обработчик события изменения изображения.
        /// </summary>
        /// <param name="imageVary">Вариация.</param>
        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (imageVary != null)
                RaiseImageCurrentChanged(imageVary.Image);
        }

        /// <summary>
        /// Вызвать событие изменения исходного изображения.
        /// </summary>
        /// <param name="image">Исходное изображение.</param>
        private void RaiseImageOriginalChanged(BitmapSource image)
        {
            ImageOriginalChanged?.Invoke(image);
        }

        /// <summary>
        /// Вызвать событие изменения измененного изображения.
        /// </summary>
        /// <param name="image">Измененное изображение.</param>
        private void RaiseImageCurrentChanged(BitmapSource image)
        {
            ImageCurrentChanged?.Invoke(image);
        }

        /// <summary>
        /// Вызвать событие изменения размера области обработки изображения.
        /// </summary>
        /// <param name="size">Размер области обработки изображения.</param>
        void RaiseImageSizeChanged(Size size)
        {
            ImageSizeChanged?.Invoke(size);
        }
    }
}
