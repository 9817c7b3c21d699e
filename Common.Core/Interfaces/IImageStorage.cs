namespace Common.Core.Interfaces
{
    using System;

    using Common.Core.DataModels;
    using Common.Infrastructure.Models.FlipRotate;

    /// <summary>
    /// Интерфейс для хранения информации по изображению
    /// </summary>
    public interface IImageStorage
    {
        #region Property

        /// <summary>
        /// Проявленное фиксированное изображение
        /// </summary>
        ImageVary ImageOriginal { get; set; }

        /// <summary>
        /// Изменяющееся изображение после хода
        /// </summary>
        ImageVary ImageCurrent { get; set; }

        /// <summary>
        /// Фиксированное сжатое изображение
        /// </summary>
        ImageVary ImageOriginalZoom { get; set; }

        /// <summary>
        /// Изменяющееся сжатое изображение
        /// </summary>
        ImageVary ImageCurrentZoom { get; set; }

        /// <summary>
        /// Гистаграммы изображения
        /// </summary>
        HistogramImages HistogramImages { get; set; }

        /// <summary>
        /// Crop settings for the stored images; the crop result is described by ImageInfo.
        /// </summary>
        ICropAdjustment CropAdjustment { get; set; }

        // Управление отображением изображения на вьюпорте
        IImageState ImageState { get; set; }

        // Информация об обрезанном изображении
        ImageInfo ImageInfo { get; set; }

        // Задается из документа
        FlipRotateInfo FlipRotateInfo { get; set; }
        #endregion

        #region Event

        // Изменение фиксированного изображения
        event Action<ImageVary> ImageOriginalChanged;

        // Изменение изображения в обработке
        event Action<ImageVary> ImageCurrentChanged;

        // Изменение фиксированного сжатого изображения
        event Action<ImageVary> ImageOriginalZoomChanged;

        // Изменение изображения в обработке
        event Action<ImageVary> ImageCurrentZoomChanged;

        // Применение кисти
        event Action<ImageVary> ImageCurrentPartZoomChanged;

        // Изменение гистаграмм текущего изображение в обработке
        event Action<HistogramImages> HistogramImagesChanged;
        #endregion

        #region Methods

        // Возвращает информацию об обрезанном изображении
        ImageInfo GetImageInfo(ILayer layer);

        // Задает информацию об обрезанном изображении
        void SetImageInfo(ImageInfo _imageInfo);

        // Задает размер оригинального изображения, без применения трансформаций
        void SetImageSize(System.Drawing.Size imageSize);

        // Обновляет размер обработанного изображения
        void UpdateImageSize(FlipRotateInfo flipRotateInfo = null);

        /// <summary>
        /// Raises ImageOriginalChanged; the On methods below each raise the event of the same name.
        /// </summary>
        void OnImageOriginalChanged(ImageVary imageVary);

        /// <summary>
        /// Raises ImageCurrentChanged after a processing step updates the working image.
        /// </summary>
        void OnImageCurrentChanged(ImageVary imageVary);

        /// <summary>
        /// Raises ImageOriginalZoomChanged for the fixed reduced image.
        /// </summary>
        void OnImageOriginalZoomChanged(ImageVary imageVary);

        /// <summary>
        /// Raises ImageCurrentZoomChanged for the reduced working image.
        /// </summary>
        void OnImageCurrentZoomChanged(ImageVary imageVary);

        /// <summary>
        /// Raises ImageCurrentPartZoomChanged; this event is used to apply the brush.
        /// </summary>
        void OnImageCurrentPartZoomChanged(ImageVary imageVary);

        /// <summary>
        /// Raises HistogramImagesChanged with the new histograms.
        /// </summary>
        void OnHistogramImagesChanged(HistogramImages histogramImages);

        #endregion
    }
}
