using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using System.Windows;

namespace Common.ImageView.Models
{
    /// <summary>
    /// Класс управляющий размерами и дополнительными действиями с изображением.
    /// </summary>
    public class MoveModel
    {
        /// <summary>
        /// Состояние изображения.
        /// </summary>
        IImageState _imageState;

        /// <summary>
        /// Изменить масштаб при в соответствии с текущем режимом масштабирования.
        /// </summary>
        /// <param name="scaleDelta">Смещение масштаба.</param>
        /// <param name="newPosition">Новая точка относительная которой происходит смена масштаба.</param>
        public void ZoomScaleToPointChange(int scaleDelta, Point newPosition)
        {
            // Every call is a no-op before LoadModel or after UnloadModel; IsCanMoveImage then
            // returns false.
            if (_imageState == null)
                return;

            _imageState.ZoomScaleToPointChange(scaleDelta, newPosition);
        }

        /// <summary>
        /// Масштабировать изображение в точке.
        /// </summary>
        /// <param name="newZoomPosition">Точка на изображении фокуса масштабирования.</param>
        public void ZoomImageToPoint(Point newZoomPosition)
        {
            if (_imageState == null)
                return;

            _imageState.ZoomImageToPoint(newZoomPosition);
        }

        /// <summary>
        /// Переместить изображение.
        /// </summary>
        /// <param name="offset">Смещение.</param>
        /// <param name="currentPosition">Текущая позиция.</param>
        public void MoveImage(Vector offset, Point currentPosition)
        {
            if (_imageState == null)
                return;

            _imageState.MoveImage(offset, currentPosition);
        }

        /// <summary>
        /// Сменить режим масштабирования.
        /// </summary>
        /// <param name="zoomMode">Режим масштабирования.</param>
        public void ZoomModeChange(ZoomModeEnum zoomMode)
        {
            if (_imageState == null)
                return;

            _imageState.ZoomModeChange(zoomMode);
        }

        /// <summary>
        /// Проверить, можно ли перемещать изображение.
        /// </summary>
        /// <returns>Можно.</returns>
        public bool IsCanMoveImage()
        {
            if (_imageState == null)
                return false;

            return _imageState.IsCanMoveImage();
        }

        /// <summary>
        /// Загрузить модель.
        /// </summary>
        /// <param name="imageState">Состояние изображения.</param>
        public void LoadModel(IImageState imageState)
        {
            // Null is accepted here and simply leaves the model inactive.
            _imageState = imageState;
        }

        /// <summary>
        /// Выгрузить модель.
        /// </summary>
        public void UnloadModel()
        {
            _imageState = null;
        }
    }
}
