/*
 * Describes an image document as one object that exposes its source image path, its name, the last
 * saved history step and a large set of managers and services, so each part of the editor can
 * reach the others through the document. Every member except ImagePath is a read-write property,
 * so a document can be put together by setting these after construction. The methods check and
 * mark the saved state, reset the document, apply an orientation and react to the start and end of
 * a render.
 */
namespace Common.Core.Interfaces
{
    using System.Drawing;

    using Common.Core.Managers;
    using Common.Core.Models.History;
    using Common.Core.Services;
    using Common.Infrastructure.Models.FlipRotate;

    /// <summary>
    /// Image document.
    /// </summary>
    public interface IImageDocument
    {
        /// <summary>
        /// Путь до исходных изображений
        /// </summary>
        string ImagePath { get; }

        string Name { get; set; }

        /// <summary>
        /// Stored as a uint, so a history step number can never be negative.
        /// </summary>
        uint LastSavedHistoryStep { get; set; }

        HistoryManager HistoryManager { get; set; }

        /// <summary>
        /// Brush manager.
        /// </summary>
        BrushManager BrushManager { get; set; }

        CloneAndStampManager CloneAndStampManager { get; set; }

        PresetsManager PresetsManager { get; set; }

        WorkspacesManager WorkspacesManager { get; set; }

        PresetsStorage PresetsStorage { get; set; }

        // Сервис создания ID и GUID
        INumberGeneratorService NumberGeneratorService { get; set; }

        // Хранилище инфы о документе
        IDocumentInfo DocumentInfo { get; set; }

        // Хранилище/состояния для изображений документа
        IImageStorage ImageStorage { get; set; }

        // Сохранитель/Восстановитель состояния документа
        IDeserializeSpecific DeserializeSpecific { get; set; }

        // Сохранитель/Восстановитель состояния документа
        ISerializeSpecific SerializeSpecific { get; set; }

        // сервис фильтров
        FiltersService FiltersService { get; set; }

        // сервис пресетов
        PresetsService PresetsService { get; set; }

        // сервис слоёв
        ILayersService LayersService { get; set; }

        // сервис масок
        IMasksService MasksService { get; set; }

        // сервис кисти
        BrushService BrushService { get; set; }

        // сервис переворота
        FlipRotateImageService FlipRotateImageService { get; set; }

        // сервис штампа
        CloneAndStampService CloneAndStampService { get; set; }

        CropService CropService { get; set; }

        PickerService PickerService { get; set; }

        ILayersManager LayersManager { get; set; }

        CropManager CropManager { get; set; }

        MoveManager MoveManager { get; set; }

        ExportManager ExportManager { get; set; }

        MaskManager MaskManager { get; set; }

        PickerManager PickerManager { get; set; }

        // Менеджер документа
        DocumentManager DocumentManager { get; set; }

        // Коллекция слоев и ее состояние 
        History History { get; set; }
        CacheManager CacheManager { get; set; }
        FlipRotateImageManager FlipRotateImageManager { get; set; }
        WorkspacesService WorkspacesService { get; set; }

        bool GetUnsavedChangesPresent();

        void CleanDocument();

        void SetSaveCheckPoint();

        /// <summary>
        /// Takes a FlipRotateInfo, the same type that ILayersManager.SetImageOrientation and
        /// IImageStorage.FlipRotateInfo use, so one value can be passed on to both.
        /// </summary>
        void SetImageOrientation(FlipRotateInfo flipRotateInfo);

        /// <summary>
        /// The signature matches IProcessing.RenderFinished (Action&lt;IRenderResult&gt;), and
        /// RenderStarted below matches Action&lt;IRenderSetting&gt;, so both methods can be
        /// assigned directly as those processor callbacks.
        /// </summary>
        void RenderFinished(IRenderResult renderResult);

        void RenderStarted(IRenderSetting renderSettings);
    }
}
