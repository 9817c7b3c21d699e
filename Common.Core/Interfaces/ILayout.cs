namespace Common.Core.Interfaces
{
    using System;
    using System.Collections.Generic;

    using Common.Infrastructure.Enums;

    using CyraTo;

    /// <summary>
    /// Shared properties of layers and filters.
    /// </summary>
    public interface ILayout
    {
        /// <summary>
        /// Gets ID.
        /// </summary>
        uint ID { get; }

        /// <summary>
        /// Name shown for this layout.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets or sets layer's mask.
        /// </summary>
        List<byte> Mask { get; set; }

        /// <summary>
        /// Gets opacity.
        /// </summary>
        double Opacity { get; } // непрозрачность

        /// <summary>
        /// How this layout is blended with what lies below it.
        /// </summary>
        BlendModeEnum BlendMode { get; }

        // Возвращает true, если встречалось изменение метода смешивания у слоя при создании истории
        bool IsBlendModeChanged { get; }

        /// <summary>
        /// Enabled state of the layout.
        /// </summary>
        LayerEnabledEnum LayerEnabled { get; }

        // Состояние слоя (масштаб, расположение)
        Guid State { get; }

        // Состояние маски слоя
        Guid MaskState { get; }

        /// <summary>
        /// True when the layout is hidden.
        /// </summary>
        bool IsHidden { get; }
    }
}
