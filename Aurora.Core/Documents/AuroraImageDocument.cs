/*
 * Holds one HDR image document. The constructor builds a single image storage and a processing
 * manager, then the layer, mask, brush, crop and other managers that share them, and then the
 * history-backed services that wrap those managers. LoadImage runs the HDR loader on a list of
 * path/EV pairs, caches the merged image, hands it to the layers manager, records the first
 * history step and marks that step as saved. The processing manager calls back into RenderStarted
 * and RenderFinished. RenderFinished routes each result by processing type into ImageStorage and
 * fires the storage's change notifications. Unsaved changes are found by comparing the history
 * checkpoint with LastSavedHistoryStep, and CleanDocument releases the managers when the document
 * is replaced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Containers;
using Common.Core.Controllers;
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Managers.Layers;
using Common.Core.MiplModels;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Core.Processing;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Logics.EventContainer;
using Common.Infrastructure.Models.FlipRotate;
using Common.Localizer.Helpers;
using Common.Core.Services;
using Common.Core.Models.Image;
using Common.Infrastructure.Events.UIEvents;
using CyraTo;
using Prism.Events;

namespace Aurora.Core.Documents
{
/// <summary>
/// Represents an HDR image document
/// </summary>
    public class AuroraImageDocument : IImageDocument
    {
        /// <summary>
        /// Add information about step in history, when last time document was saved
        /// </summary>
        public uint LastSavedHistoryStep { get; set; }

        public HistoryManager HistoryManager { get; set; }

        public BrushManager BrushManager { get; set; }
        public CloneAndStampManager CloneAndStampManager { get; set; }
        public PresetsManager PresetsManager { get; set; }
        public WorkspacesManager WorkspacesManager { get; set; }

        /// <summary>
        /// Storage that contains all add or delete presets in current document
        /// </summary>
        public PresetsStorage PresetsStorage { get; set; }

        public INumberGeneratorService NumberGeneratorService { get; set; }
        /// <summary>
        /// Source paths in the order they were passed to LoadImage; the container filters this
        /// array when a path is removed and uses its length to tell whether the document is
        /// multi-image.
        /// </summary>
        public string[] ImagePathsToLoad { get; set; }
        /// <summary>
        /// Pairs each source path with the cache path returned by CacheManager.AddBrachetToCache;
        /// AddCacheFilesNames fills it only when a new document is loaded.
        /// </summary>
        public List<KeyValuePair<string, string>> BracketsPaths { get; set; }
        public List<KeyValuePair<string, float>> ImagePathsWithEV { get; set; }
        /// <summary>
        /// Set by LoadImage to the middle entry of the path list, and used there to derive Name.
        /// </summary>
        public string ImagePath { get; private set; }
        public string Name { get; set; }
        /// <summary>
        /// Returns the source path of the first bracket pair; on an empty list FirstOrDefault
        /// yields a default pair whose Key is null. Assigning throws NotSupportedException.
        /// </summary>
        public string BracketImagePath
        {
            get => BracketsPaths.FirstOrDefault().Key;
            set => throw new NotSupportedException();
        }
        public IImageStorage ImageStorage { get; set; }
        public IDeserializeSpecific DeserializeSpecific { get; set; }
        public ISerializeSpecific SerializeSpecific { get; set; }
        public FiltersService FiltersService { get; set; }
        public ILayersService LayersService { get; set; }
        public IMasksService MasksService { get; set; }
        public BrushService BrushService { get; set; }
        public FlipRotateImageService FlipRotateImageService { get; set; }

        public CloneAndStampService CloneAndStampService { get; set; }

        public CropService CropService { get; set; }

        public PickerService PickerService { get; set; }
        public PresetsService PresetsService { get; set; }
        public WorkspacesService WorkspacesService { get; set; }

        public PickerManager PickerManager { get; set; }

        public History History { get; set; }
        public IDocumentInfo DocumentInfo { get; set; }
        public DocumentManager DocumentManager { get; set; }
        public IProcessingManager ProcessingManager { get; set; }
        public ILayersManager LayersManager { get; set; }
        public CropManager CropManager { get; set; }
        public MoveManager MoveManager { get; set; }
        public ExportManager ExportManager { get; set; }
        public MaskManager MaskManager { get; set; }
        public CacheManager CacheManager { get; set; }
        public FlipRotateImageManager FlipRotateImageManager { get; set; }

        /// <summary>
        /// Process-wide aggregator taken from EventInstance; render and progress notifications go
        /// out through it.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Settings passed to the last successful LoadImage.
        /// </summary>
        public HDRSettingWrapper HdrSettings { get; set; }
        /// <summary>
        /// RenderID of the last zoom or low-resolution result that was applied; both
        /// ParseZoomResult and ParseLowResult write it, but only low-resolution results are checked
        /// against it.
        /// </summary>
        private ulong _lastAcceptedLowResZoomRenderId;

        /// <summary>
        /// All managers and services are built in Init, so a new instance is ready to load but
        /// holds no image yet.
        /// </summary>
        public AuroraImageDocument()
        {
            _eventAggregator = EventInstance.EventAggregator;
            Init();
        }

        /// <summary>
        /// Loads the images of a saved document: the same as LoadImage with isNewDocument false, so
        /// bracket cache files are not created again and the layers manager is told the document is
        /// not new.
        /// </summary>
        public bool LoadImageFromDocument(List<KeyValuePair<string, float>> paths, HDRSettingWrapper hdrSettings)
        {
            return LoadImage(paths, hdrSettings, false);
        }

        /// <summary>
        /// Returns false when the loader produced no image, before any document state is set here;
        /// exceptions from any step reach the caller.
        /// </summary>
        public bool LoadImage(List<KeyValuePair<string, float>> paths, HDRSettingWrapper hdrSettings, bool isNewDocument)
        {
            var loaded = false;
            try
            {
                var hdrImageLoader = new HdrImageLoader();
                // GetMakeHDRStatus receives the loader's phase numbers and turns them into
                // progress messages.
                hdrImageLoader.LoadImage(paths, hdrSettings, GetMakeHDRStatus);
                if (hdrImageLoader.Image == null)
                {
                    return loaded=false;
                }
                // The info set here supplies ImageInfo.FileName to the LoadImageWaitRender call
                // below, so it must come first.
                ImageStorage.SetImageInfo(hdrImageLoader.CreateImageInfo());
                AddCacheFilesNames(paths, isNewDocument);
                // The merged image is written to the cache, and the returned path is what the
                // layers manager records as the main image.
                var mainImagePath = CacheManager.AddMiplImageToCache(hdrImageLoader.Image);
                LayersManager.LoadImageWaitRender(hdrImageLoader.Image, mainImagePath, ImageStorage.ImageInfo.FileName,
                    hdrImageLoader.MiddleImage, isNewDocument);
                ImagePathsToLoad = paths.Select(item => item.Key).ToArray();
                ImagePathsWithEV = new List<KeyValuePair<string, float>>(paths);
                // Takes the middle entry as the representative path. For 3 paths, (3-1)/2 = 1
                // picks the second. For 4 paths, integer division gives 1, the lower of the two
                // middle entries. For 1 path the index is 0.
                ImagePath = paths[(paths.Count - 1)/2].Key;
                // The first history step is the unedited image, and SetSaveCheckPoint below marks
                // it as saved, so a freshly loaded document reports no unsaved changes.
                History.AddStep(TranslatorExtension.Translate("Original Image"));
                HdrSettings = hdrSettings;
                Name = Path.GetFileName(ImagePath);
                SetSaveCheckPoint();
                loaded = true;
            }
            catch
            {
                throw;
            }
            return loaded;
        }

        /// <summary>
        /// True when the history's current checkpoint differs from the one stored by the last
        /// SetSaveCheckPoint.
        /// </summary>
        public bool GetUnsavedChangesPresent()
        {
            return !this.History.IsCheckPoint(this.LastSavedHistoryStep);
        }

        /// <summary>
        /// Stores the history's current checkpoint; LoadImage calls it once the first step is
        /// added.
        /// </summary>
        public void SetSaveCheckPoint()
        {
            LastSavedHistoryStep = this.History.GetCheckPoint();
        }
        /// <summary>
        /// Disposes the presets, processing and cache managers, then drops references to managers
        /// and services; the container calls it before replacing the current document.
        /// </summary>
        public void CleanDocument()
        {
            if (PresetsManager != null) { PresetsManager.Dispose();PresetsManager = null; }
            // ProcessingManager is held through its interface, so it is cast to IDisposable to be
            // disposed.
            if (ProcessingManager != null) { ((IDisposable)ProcessingManager).Dispose();ProcessingManager = null; }
            if (CacheManager != null) { CacheManager.Dispose();CacheManager = null; }

            LayersManager = null;
            BrushManager = null;
            HistoryManager = null;
            BrushManager = null;
            BrushService = null;
            CropService = null;
            LayersService = null;
            PresetsService = null;
            FiltersService = null;
            DocumentManager = null;
            DocumentInfo = null;
            DeserializeSpecific = null;
            SerializeSpecific = null;
            FlipRotateImageManager = null;
            FlipRotateImageService = null;
        }

        #region Private methods

        /// <summary>
        /// Order matters here. ImageStorage and FlipRotateImageManager come first because the
        /// processing manager takes the flip/rotate info. Every manager below shares that
        /// processing manager, storage and settings. History needs HistoryManager and this
        /// document, and every service except PickerService needs History. SetManagers runs last,
        /// once all managers exist.
        /// </summary>
        private void Init()
        {
            // One UI controller is shared by the flip/rotate, history, layers, crop and workspaces
            // managers.
            var uiController = new UIController();
            ImageStorage = new ImageStorage();
            ImageStorage.ImageState = new ImageState();
            FlipRotateImageManager = new FlipRotateImageManager(ImageStorage, uiController);

            // Settings shared by the processing, export, crop, picker and presets managers: a
            // color and two file extensions.
            var settings = new ProcessingSettings(System.Drawing.Color.FromArgb(28, 34, 41), ".maup", ".maupack");
            // RenderStarted and RenderFinished are passed as callbacks, so render notifications
            // and results come back into this document.
            var processingManager = new ProcessingManager(RenderStarted, RenderFinished, null, settings, FlipRotateImageManager.FlipRotateInfo);
            ProcessingManager = processingManager;
            NumberGeneratorService = new NumberGeneratorService();
            HistoryManager = new HistoryManager(uiController);
            CacheManager = new CacheManager();
            LayersManager = new AuroraLayersManager(
                ProcessingManager,
                CacheManager,
                ImageStorage,
                uiController, NumberGeneratorService);
            MoveManager = new MoveManager(ProcessingManager, ImageStorage);
            ExportManager = new ExportManager(ProcessingManager, ImageStorage, settings, NumberGeneratorService);
            MaskManager = new MaskManager(ProcessingManager, ImageStorage);
            CropManager = new CropManager(ProcessingManager, ImageStorage, uiController, settings);
            BrushManager = new BrushManager(ProcessingManager, ImageStorage);
            CloneAndStampManager = new CloneAndStampManager(ProcessingManager, ImageStorage);
            PickerManager = new PickerManager(ProcessingManager, ImageStorage, settings);
            // PresetsManager and PresetsService use the application-wide
            // AppStorages.PresetsStorage, not this document's PresetsStorage property.
            PresetsManager = new PresetsManager(ProcessingManager, LayersManager, NumberGeneratorService, AppStorages.PresetsStorage, settings);
            WorkspacesManager = new WorkspacesManager(uiController);

            History = new History(HistoryManager, this);
            FlipRotateImageService = new FlipRotateImageService(History, this);
            FiltersService = new FiltersService(History, LayersManager, NumberGeneratorService);
            LayersService = new LayersService(History, LayersManager, CacheManager);
            MasksService = new MasksService(History, MaskManager, LayersManager);
            BrushService = new BrushService(History, BrushManager);
            CloneAndStampService = new CloneAndStampService(History, CloneAndStampManager);
            PresetsService = new PresetsService(History, LayersManager, CacheManager, PresetsManager, AppStorages.PresetsStorage);
            // PickerService is the only service built without History.
            PickerService = new PickerService(PickerManager, LayersManager);
            CropService = new CropService(History, CropManager);
            WorkspacesService = new WorkspacesService(History, LayersManager, WorkspacesManager);

            DocumentInfo = new AuroraDocumentInfo();
            DocumentManager = new DocumentManager(this);
            DeserializeSpecific = new AuroraDeserializeSpecific();
            SerializeSpecific = new AuroraSerializeSpecific(this);

            //set managers in commandResources of history
            HistoryManager.SetManagers(this, History.HistoryResources);
        }

        /// <summary>
        /// Publishes RenderStarted with no payload; the render settings are not read.
        /// </summary>
        public void RenderStarted(IRenderSetting renderSettings)
        {
            _eventAggregator.GetEvent<RenderStarted>().Publish();
        }

        /// <summary>
        /// RenderFinished is published before the result is applied; then the result is dispatched
        /// by processing type, and any other type is ignored.
        /// </summary>
        public void RenderFinished(IRenderResult renderResult)
        {
            _eventAggregator.GetEvent<RenderFinished>().Publish();

            switch (renderResult.ProcessingType)
            {
                case ProcessingTypeEnum.FitToScreen:
                {
                    ParseFitToScreenResult(renderResult);
                    break;
                }
                case ProcessingTypeEnum.ZoomProcessing:
                {
                    ParseZoomResult(renderResult);
                    break;
                }
                case ProcessingTypeEnum.LowProcessing:
                {
                    ParseLowResult(renderResult);
                    break;
                }
            }
        }

        /// <summary>
        /// Applies the flip/rotate to the fit-to-screen original and current images, skipping
        /// whichever is absent; a null info does nothing.
        /// </summary>
        public void SetImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            if(flipRotateInfo != null)
            {
                ImageStorage.ImageOriginal?.FlipRotateImage(flipRotateInfo);
                ImageStorage.ImageCurrent?.FlipRotateImage(flipRotateInfo);
            }
        }

        /// <summary>
        /// Mask renders are ignored. Otherwise the current image replaces ImageCurrent, and the
        /// original, the histograms and the zoom images are updated only when their flags are set.
        /// </summary>
        private void ParseFitToScreenResult(IRenderResult renderResult)
        {
            if (renderResult.ProcessingType != ProcessingTypeEnum.FitToScreen)
                return;
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.MaskRender))
                return;

            SetImageCurrentFitToScreen(renderResult.ImageCurrent);

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginal))
                SetImageOriginalFitToScreen(renderResult.ImageOriginal);
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderHistogram))
                SetHistogramsImages(renderResult.HistogramImages);
            // A FullScreen render also serves as the zoom view, so the same images are stored as
            // zoom images.
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.FullScreen))
            {
                SetImageCurrentZoom(renderResult.ImageCurrent);
                SetImageOriginalZoom(renderResult.ImageOriginal);
            }
        }

        /// <summary>
        /// Zoom results are applied without a RenderID check, but they record their RenderID. A
        /// low-resolution result with a smaller or equal nonzero ID that arrives afterwards is
        /// therefore dropped.
        /// </summary>
        private void ParseZoomResult(IRenderResult renderResult)
        {
            if (renderResult.ProcessingType != ProcessingTypeEnum.ZoomProcessing)
                return;
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.MaskRender))
                return;

            SetLastAcceptedRenderResult(renderResult);

            // A partial render only raises the part-changed notification; ImageCurrentZoom itself
            // is not replaced.
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Partial))
            {
                SetImageCurrentPartZoom(renderResult.ImageCurrent);
            }
            else
            {
                SetImageCurrentZoom(renderResult.ImageCurrent);
            }
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginal))
                SetImageOriginalZoom(renderResult.ImageOriginal);
            // Histograms come only from fit-to-screen renders; a zoom result carrying that flag
            // throws, after the images above were already applied.
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderHistogram))
                throw new Exception("only fitToScreen render histogram");
        }

        private void ParseLowResult(IRenderResult renderResult)
        {
            if (renderResult.ProcessingType != ProcessingTypeEnum.LowProcessing)
                return;
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.MaskRender))
                return;
            // Drops a stale low-resolution result; see CanAcceptLowResRenderResult.
            if (!CanAcceptLowResRenderResult(renderResult))
                return;

            SetLastAcceptedRenderResult(renderResult);

            // The low-resolution image is announced through the zoom-changed notification but not
            // stored in ImageCurrentZoom, so the stored zoom image stays the last full zoom
            // render.
            SetImageCurrentLow(renderResult.ImageCurrent);

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginal))
                throw new Exception("low processig can't process original");
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderHistogram))
                throw new Exception("low processig can't process histogram");
        }

        private void SetImageCurrentZoom(ImageVary image)
        {
            ImageStorage.ImageCurrentZoom = image;
            ImageStorage.OnImageCurrentZoomChanged(image);
        }

        private void SetImageCurrentPartZoom(ImageVary image)
        {
            ImageStorage.OnImageCurrentPartZoomChanged(image);
        }

        /// <summary>
        /// Only raises the notification; compare SetImageCurrentZoom, which also stores the image.
        /// </summary>
        private void SetImageCurrentLow(ImageVary image)
        {
            ImageStorage.OnImageCurrentZoomChanged(image);
        }

        private void SetImageOriginalZoom(ImageVary image)
        {
            ImageStorage.ImageOriginalZoom = image;
            ImageStorage.OnImageOriginalZoomChanged(image);
        }

        private void SetImageCurrentFitToScreen(ImageVary image)
        {
            ImageStorage.ImageCurrent = image;
            ImageStorage.OnImageCurrentChanged(image);
        }

        private void SetImageOriginalFitToScreen(ImageVary image)
        {
            ImageStorage.ImageOriginal = image;
            ImageStorage.OnImageOriginalChanged(image);
        }

        private void SetHistogramsImages(HistogramImages images)
        {
            ImageStorage.HistogramImages = images;
            ImageStorage.OnHistogramImagesChanged(images);
        }

        /// <summary>
        /// Get make HDR status
        /// <list type="bullet">
        /// <item><description>Loading</description></item>
        ///     <item><description>Merging</description></item>
        ///     <item><description>Aligning</description></item>
        ///     <item><description>Deghosting</description></item>
        /// </list>
        /// </summary>
        /// <param name="phase"></param>
        private void GetMakeHDRStatus(int phase)
        {
            // Each phase publishes a translated, non-cancelable progress message; values outside 0
            // to 3 publish nothing.
            switch (phase)
            {
                case 0:
                    _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(TranslatorExtension.Translate("Loading..."), false));
                    break;
                case 1:
                    _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(TranslatorExtension.Translate("Merging..."), false));
                    break;
                case 2:
                    _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(TranslatorExtension.Translate("Aligning..."), false));
                    break;
                case 3:
                    _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(TranslatorExtension.Translate("Deghosting..."), false));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Get from HDR settings and set file names for it
        /// </summary>
        /// <param name="paths">All document`s images paths</param>
        /// <param name="isNewDocument"></param>
        private void AddCacheFilesNames(List<KeyValuePair<string, float>> paths, bool isNewDocument)
        {
            // Only new documents copy their brackets into the cache; otherwise BracketsPaths is
            // left untouched.
            if (!isNewDocument)
            {
                return;
            }
            var pathsBracket = new List<KeyValuePair<string, string>>();
            paths.ForEach(x =>
            {
                // Pairs keep the order of paths, so BracketImagePath returns the first source
                // path.
                var pathBracket = CacheManager.AddBrachetToCache(x.Key);
                pathsBracket.Add(new KeyValuePair<string, string>(x.Key,pathBracket));
            });
            BracketsPaths = pathsBracket;
        }

        /// <summary>
        /// A RenderID of 0 is always accepted; otherwise the ID must exceed the last accepted one.
        /// Example: last accepted 7, then a low result with ID 5 is dropped and one with ID 8 is
        /// applied. Accepting an ID of 0 stores 0, so any later positive ID passes.
        /// </summary>
        private bool CanAcceptLowResRenderResult(IRenderResult renderResult)
        {
            return renderResult.RenderID == 0 || renderResult.RenderID > _lastAcceptedLowResZoomRenderId;
        }

        private void SetLastAcceptedRenderResult(IRenderResult renderResult)
        {
            _lastAcceptedLowResZoomRenderId = renderResult.RenderID;
        }
    }
    #endregion
}
