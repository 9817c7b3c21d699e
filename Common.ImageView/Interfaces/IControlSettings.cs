using Common.ImageView.Enums;
using System;
using System.Windows;
using Common.Infrastructure.Enums;

namespace Common.ImageView.Interfaces
{
    /// <summary>
    /// Интерфейс настроек управления.
    /// </summary>
    public interface IControlSettings
    {
        /// <summary>
        /// Тип элемента упраквления.
        /// </summary>
        NavigationToViewEnum ControlType { get; }

        /// <summary>
        /// Режим масштабирования при запуске.
        /// </summary>
        ZoomModeEnum? StartZoomMode { get; }

        /// <summary>
        /// Возможность сравнения.
        /// </summary>
        bool IsCanCompare { get; }

        /// <summary>
        /// Возможность быстрого сравнения.
        /// </summary>
        bool IsCanQuickCompare { get; }

        /// <summary>
        /// Действие при двойном нажатии кнопки мыши.
        /// </summary>
        Action DoubleClickAction { get; }

        /// <summary>
        /// Действие при одиночном нажатии ЛКМ.
        /// </summary>
        Action SingleClickAction { get; }

        /// <summary>
        /// Система координат для событий.
        /// </summary>
        CoordinateSystemEnum CoordinateSystem { get; }

        /// <summary>
        /// Событие старта рисования.
        /// </summary>
        Action<Point> StartDraw { get; }

        /// <summary>
        /// Событие рисования.
        /// </summary>
        Action<Point> Drawing { get; }

        /// <summary>
        /// Событие перемещения.
        /// </summary>
        Action<Point> Moving { get; }

        /// <summary>
        /// Событие остановки рисования.
        /// </summary>
        Action StopDraw { get; }
    }
}
