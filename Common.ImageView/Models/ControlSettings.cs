using Common.ImageView.Enums;
using Common.ImageView.Interfaces;
using System;
using System.Windows;
using Common.Infrastructure.Enums;

namespace Common.ImageView.Models
{
    /// <summary>
    /// Класс настроек управления.
    /// </summary>
    public class ControlSettings : IControlSettings
    {
        /// <summary>
        /// Тип элемента упраквления.
        /// </summary>
        public NavigationToViewEnum ControlType { get; set; }

        /// <summary>
        /// Режим масштабирования при запуске.
        /// </summary>
        public ZoomModeEnum? StartZoomMode { get; set; }

        /// <summary>
        /// Возможность сравнения.
        /// </summary>
        public bool IsCanCompare { get; set; }

        /// <summary>
        /// Возможность быстрого сравнения.
        /// </summary>
        public bool IsCanQuickCompare { get; set; }

        /// <summary>
        /// Возможность изменения режима отображения обработки.
        /// </summary>
        public bool IsShowProcessing { get; set; }

        /// <summary>
        /// Действие при двойном нажатии кнопки мыши.
        /// </summary>
        public Action DoubleClickAction { get; set; }

        /// <summary>
        /// Действие при одиночном нажатии ЛКМ.
        /// </summary>
        public Action SingleClickAction { get; set; }

        /// <summary>
        /// Система координат для событий.
        /// </summary>
        public CoordinateSystemEnum CoordinateSystem { get; set; }

        /// <summary>
        /// Событие старта рисования.
        /// </summary>
        public Action<Point> StartDraw { get; set; }

        /// <summary>
        /// Событие рисования.
        /// </summary>
        public Action<Point> Drawing { get; set; }

        /// <summary>
        /// Событие перемещения.
        /// </summary>
        public Action<Point> Moving { get; set; }

        /// <summary>
        /// Событие остановки рисования.
        /// </summary>
        public Action StopDraw { get; set; }
    }
}
