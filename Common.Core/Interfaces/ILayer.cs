namespace Common.Core.Interfaces
{
    using System;
    using System.Drawing;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Common.Core.DataModels;
    using Common.Core.DTO;
    using Common.Core.Interfaces.Filters;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Models.FlipRotate;

    using CyraTo;

    /// <summary>
    /// Интерфейс слоя.
    /// </summary>
    public interface ILayer : ILayout, ICloneable
    {
        // Номер, отображаемый пользователю
        int DisplayNumber { get; }

        /// <summary>
        /// Kind of layer; adjustment and image layers are added by different methods.
        /// </summary>
        LayerTypeEnum LayerType { get; }

        /// <summary>
        /// Thumbnail of the layer, scaled to the given size.
        /// </summary>
        BitmapSource GetThumbnail(Size size);

        /// <summary>
        /// Size of this layer's image.
        /// </summary>
        Size GetImageSize();
        // Возвращает true, если встречалось изменение набор настроек у слоя при создании истории
        bool IsPresetChanged { get; }

        // Возвращает текущий набор настроек
        FiltersGroupDTO FiltersGroup { get; }

        /// <summary>
        /// Workspace the layer belongs to; IsWorkspaceChanged says if it changed while history was
        /// built.
        /// </summary>
        string WorkspaceIdentifier { get; }

        /// <summary>
        /// True if the workspace changed while history was being created.
        /// </summary>
        bool IsWorkspaceChanged { get; }

        /// <summary>
        /// True when the layer's source is a raw image, developed with DevelopParameters.
        /// </summary>
        bool IsRaw { get; }

        /// <summary>
        /// True for the base layer of the document.
        /// </summary>
        bool IsBaseLayer { get; }

        /// <summary>
        /// Strength with which this layer's filters are applied.
        /// </summary>
        double FiltersAmount { get; }

        /// <summary>
        /// Mask shown as an image; the stored mask is the byte list in Mask.
        /// </summary>
        BitmapSource ImageMask { get; }

        /// <summary>
        /// Image data that the engine uses for this layer.
        /// </summary>
        MiplImage ImageSource { get; }

        /// <summary>
        /// Cache file that holds this layer's image.
        /// </summary>
        string CacheNameImageFile { get; }

        // Вызывается методом CloneForNewPreset() класса Preset для clone слоя.
        // preset - это значение поля _preset у нового объекта Preset, создаваемого методом CloneForNewPreset().
        void PresetCreated(IFiltersGroupDTO preset);

        // Текстура модифицирована (True, если не нужно перезагружать текстуру в MiplImageProcessor)
        bool IsOriginalTextureModyfied { get; }

        // Режим текстурирования
        ImageMappingModes ImageMappingMode { get; }

        // Параметры проявки
        DevelopParameters DevelopParameters { get; }

        /// <summary>
        /// Layer transform; it is set through the layers manager, which may add the crop transform.
        /// </summary>
        Matrix TransformMatrix { get; }
    }
}
