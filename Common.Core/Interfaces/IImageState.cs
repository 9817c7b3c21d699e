namespace Common.Core.Interfaces
{
    using System;
    using System.Windows;

    using Common.Core.DataModels;
    using Common.Core.Models.Image;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Models.FlipRotate;

    /// <summary>
    /// Интерфейс, обозначающий состояние для отрисовки и отображения
    /// </summary>
    public interface IImageState
    {
        #region Property
        // Состояние отображения
        ImageStateInfo ImageStateInfo { get; }

        // Состояние загрузки
        ImageLoadState ImageLoadState { get; set; }
        #endregion

        #region Event
        // Событие -- Изменение смещения изображения
        event Action<Point> PositionChanged;

        // Событие -- Изменение уникального масштаба изображения по его оригинальным размерам
        event Action<double> ScaleChanged;

        // Событие -- Изменение покрывающего масштаба изображения по его оригинальным размерам
        event Action<double> FitToScreenScaleChanged;

        // Событие -- Изменение текущего масштабирования
        event Action<ZoomModeEnum> ZoomModeChanged;

        // Событие -- Видимость левого/правого изображения
        event Action<bool> IsCompareVisibleChanged;

        // Событие -- Изменение размера изображения
        event Action<Size> ImagesGridSizeChanged;

        // Событие -- Изменение состояния отображения
        event Action<ImageStateInfo> ImageStateInfoChanged;

        // Событие -- Начинается обновление состояния
        event Action ImageUpdating;

        // Событие -- Обновление состояния закончено
        event Action ImageUpdated;
        #endregion

        #region Methods

        /// <summary>
        /// Sets the full image size; call this before LoadMode or any zoom call so scales have a
        /// base.
        /// </summary>
        void InitImageState(System.Drawing.Size fullImageSize);

        // Задать состояние отображения изображения
        void LoadMode(Size parentGridSize, bool isUseDpiScale);

        // Обновить состояние отображения изображения
        void UpdateImageState(System.Drawing.Size fullImageSize, FlipRotateInfo flipRotateInfo);

        // Изменить текущий масштаб на шаг
        void ZoomScaleStepChange(bool isIncrease);

        // Изменить текущий масштаб
        void ZoomScaleChange(double scale);

        // Изменить текущий масштаб с учетом смещения точки
        void ZoomScaleToPointChange(int scaleDelta, Point newPosition);

        // Изменить метод масштабирования с учетом смещения точки
        void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newPosition);

        // Приблизить изображение к точке
        void ZoomImageToPoint(Point newZoomPosition);

        // Смещение изображения
        void MoveImage(Vector offset, Point currentPosition);

        // Изменить размер родительского контейнера
        void ParentGridSizeChanged(Size size);

        // Изменить метод масштабирования
        void ZoomModeChange(ZoomModeEnum zoomMode);

        // Проверка возможности смещения изображения
        bool IsCanMoveImage();

        // Выставить видимость для сравнения
        void SetIsCompareVisible(bool isVisible);

        #endregion

        #region Get-метод

        // Возвращает размера отображенного полноразмерного изображения
        System.Drawing.Rectangle GetVisibleImageRect();

        // Возвращает текущих координат курсора в пикселях текущего изображения
        System.Drawing.Point GetImagePointInPixel(Point mousePosition);

        // Возвращает координаты в пикселах по координатам на изображении
        Point GetPixelPointFromImagePoint(Point imagePoint);

        // Возвращает координаты курсора на изображение с учетом смещения
        Point GetImagePoint(Point mousePosition);

        // Возвращает размеры изображения со всеми трансформациями
        System.Drawing.Size GetImageSize();

        // Возвращает размера части полноразмерного изображения
        Size GetPartImageSize();

        // Возвращает коэффициент масштабирования
        double GetFitToScreenScale();

        // Размер сжатого изображения
        System.Drawing.Size GetLowImageSize(System.Drawing.Size imageSize);

        // Размер обработанного изображения для FitToScreen
        System.Drawing.Size GetFitToScreenImageSize(System.Drawing.Size imageSize);

        // Метод, возвращает размер изображения, которое по нему генерируется
        System.Drawing.Size GetZoomImageSize(System.Drawing.Size imageSize);
        /// <summary>
        /// Same as the overload above, applied to the current image size.
        /// </summary>
        System.Drawing.Size GetZoomImageSize();

        /// <summary>
        /// Zoom mode used when an image is first shown.
        /// </summary>
        ZoomModeEnum GetDefaultZoomMode();

        #endregion
    }
}
