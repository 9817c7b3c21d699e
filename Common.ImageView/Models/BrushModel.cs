using System;
using System.Windows;
using Common.Core.Interfaces;
using Common.ImageView.Interfaces;

namespace Common.ImageView.Models
{
    /// <summary>
    /// Класс управления рисованием на изображении.
    /// </summary>
    public class BrushModel
    {
        /// <summary>
        /// Состояние изображения.
        /// </summary>
        IImageState _imageState;

        /// <summary>
        /// Событие начала рисования.
        /// </summary>
        Action<Point> StartDraw;

        /// <summary>
        /// Событие рисования.
        /// </summary>
        Action<Point> Drawing;

        /// <summary>
        /// Событие перемещения.
        /// </summary>
        Action<Point> Moving;

        /// <summary>
        /// Событие завершения рисования.
        /// </summary>
        Action StopDraw;

        /// <summary>
        /// Система координат.
        /// </summary>
        Enums.CoordinateSystemEnum CoordinateSystem;

        /// <summary>
        /// Загрузить модель.
        /// </summary>
        /// <param name="controlSettings">Настройки управления.</param>
        /// <param name="document">Обрабатываемое изображение.</param>
        public void LoadModel(IControlSettings controlSettings,
            IImageDocument document)
        {
            // The image state is taken once here; later changes to the document's storage are not
            // followed until the model is loaded again.
            _imageState = document.ImageStorage.ImageState;
            StartDraw = controlSettings.StartDraw;
            Drawing = controlSettings.Drawing;
            Moving = controlSettings.Moving;
            StopDraw = controlSettings.StopDraw;
            CoordinateSystem = controlSettings.CoordinateSystem;
        }

        /// <summary>
        /// Выгрузить модель.
        /// </summary>
        public void UnloadModel()
        {
            // Clearing the callbacks makes every later Raise call a no-op, since each one invokes
            // through a null check.
            StartDraw = null;
            Drawing = null;
            Moving = null;
            StopDraw = null;
        }

        /// <summary>
        /// Вызвать событие завершения рисования.
        /// </summary>
        public void RaiseStopDraw()
        {
            StopDraw?.Invoke();
        }

        /// <summary>
        /// Вызвать событие рисования.
        /// </summary>
        /// <param name="point"></param>
        public void RaiseDrawing(Point point)
        {
            // In Image mode the view point is converted by the image state before the callback
            // sees it; any other value, including View, passes the view point through unchanged.
            switch (CoordinateSystem)
            {
                case Enums.CoordinateSystemEnum.Image:
                    // Needs LoadModel to have run, otherwise _imageState is null and this throws
                    // even when the Drawing callback is unset.
                    var srcPoint = _imageState.GetImagePoint(point);
                    Drawing?.Invoke(srcPoint);
                    break;
                case Enums.CoordinateSystemEnum.View:
                default:
                    Drawing?.Invoke(point);
                    break;
            }
        }

        /// <summary>
        /// Вызвать событие перемещения.
        /// </summary>
        /// <param name="point"></param>
        public void RaiseMoving(Point point)
        {
            switch (CoordinateSystem)
            {
                case Enums.CoordinateSystemEnum.Image:
                    var srcPoint = _imageState.GetImagePoint(point);
                    Moving?.Invoke(srcPoint);
                    break;
                case Enums.CoordinateSystemEnum.View:
                default:
                    Moving?.Invoke(point);
                    break;
            }
        }

        /// <summary>
        /// Вызвать событие начала рисования.
        /// </summary>
        /// <param name="point"></param>
        public void RaiseStartDraw(Point point)
        {
            switch (CoordinateSystem)
            {
                case Enums.CoordinateSystemEnum.Image:
                    var srcPoint = _imageState.GetImagePoint(point);
                    StartDraw?.Invoke(srcPoint);
                    break;
                case Enums.CoordinateSystemEnum.View:
                default:
                    StartDraw?.Invoke(point);
                    break;
            }
        }
    }
}
