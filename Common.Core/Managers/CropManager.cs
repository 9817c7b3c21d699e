/*
 * Applies or removes a crop, and can produce a fit-to-screen image of the picture without its
 * crop. CropImage stores the adjustment and resizes storage. It then sends one CropOperation to
 * the zoom queue and to the main, fit-to-screen and low queues, renders fit-to-screen, and
 * publishes CropProcessingEvent after that render. GetImageWithoutCropAsync runs a separate DoPLA
 * processing built from a copy of the main processor and waits, off the caller's thread, for its
 * render callback to deliver the image through _imageWithoutCrop and _resetRenderImage.
 */
using Common.Core.Controllers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.Logics;
using CyraTo;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Managers
{
    public class CropManager
    {
        private readonly Prism.Events.IEventAggregator _eventAggregator;

        private IProcessingManager _processingManager;
        private IImageStorage _imageStorage;
        private ManualResetEventSlim _resetRenderImage;
        private ImageVary _imageWithoutCrop;
        private IProcessing _copyProcessing;
        private UIController _uiController;
        private ProcessingSettings _processingSettings;
        private CropSettingsHelper _cropSettingsHelper;

        public CropManager(IProcessingManager processingManager, IImageStorage imageStorage,
            UIController uiController, ProcessingSettings processingSettings)
        {
            // Required because every copy processing built in FitToScreenWithoutCropProccessing
            // receives these settings.
            if (processingSettings == null)
                throw new Exception("ProcessingSettings is null");

            _processingSettings = processingSettings;

            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;
            _uiController = uiController;

            Init();
        }

        public void CropImage(ICropAdjustment cropAdjustment)
        {
            _imageStorage.CropAdjustment = cropAdjustment;
            // A null adjustment removes the crop, so the stored size returns to the original image
            // size before the update below.
            if (cropAdjustment == null)
            {
                _imageStorage.SetImageSize(_imageStorage.ImageInfo.ImageSize); 
            }

            _imageStorage.UpdateImageSize(null);
            EnqueueCropOperation(new CropOperation(cropAdjustment));
            _uiController.RaiseDocumentContentChanged();
        }

        private void Init()
        {
            _resetRenderImage = new ManualResetEventSlim();
            _cropSettingsHelper = new CropSettingsHelper();
        }

        public async Task<ImageVary> GetImageWithoutCropAsync()
        {
            // Reset first, so a signal left by an earlier call cannot end this wait immediately.
            _resetRenderImage.Reset();
            PauseOperation opCopy = new PauseOperation(FitToScreenWithoutCropProccessing);
            _processingManager.EnqueueOperationMain(opCopy);
            // The blocking Wait runs on a thread-pool task, so the awaiting thread stays free
            // while the main queue and the render run.
            await Task.Run(() =>
            {
                _resetRenderImage.Wait();
            });
            // The copy processing is disposed once its image arrives. The field is cleared
            // afterwards, so the next call starts without a stale image.
            CleanCopyProcessing();
            var imageFitToScreen = _imageWithoutCrop;
            _imageWithoutCrop = null;
            return imageFitToScreen;
        }

        private void CleanCopyProcessing()
        {
            if (_copyProcessing != null)
            {
                _copyProcessing.RenderFinished = null;
                _copyProcessing.Dispose();
            }

            _copyProcessing = null;
        }

        private void FitToScreenWithoutCropProccessing(IProcessingExtended processingMain)
        {
            Processing.Processing processing = new Processing.Processing(processingMain.CopyMiplImageProcessor(), ProcessingTypeEnum.DoPLA, _processingSettings, processingMain.FlipRotateInfo);
            processing.RenderFinished = FitToScreenWithoutCropRenderFinished;
            _copyProcessing = processing;
            RenderSetting renderSetting = _cropSettingsHelper.CreateRenderSettingForFitToScreenWithoutCrop(_imageStorage);
            _processingManager.AddRenderOperationCopyProcessing(_copyProcessing, renderSetting);
        }

        /// <summary>
        /// Results of another processing type, or without an image, are ignored and leave the wait
        /// running; only a DoPLA result with ImageCurrent set releases it.
        /// </summary>
        private void FitToScreenWithoutCropRenderFinished(IRenderResult result)
        {
            if (result.ProcessingType != ProcessingTypeEnum.DoPLA)
                return;

            if (result.ImageCurrent == null)
                return;

            _imageWithoutCrop = result.ImageCurrent;
            _resetRenderImage.Set();
        }

        private void EnqueueCropOperation(CropOperation operation)
        {
            // The same CropOperation instance goes to every queue, so each applies the same
            // adjustment.
            _processingManager.EnqueueOperationZoom(operation);
            _processingManager.EnqueueOperationMainFitToScreenLow(operation);
            RenderSetting renderSetting = _cropSettingsHelper.CreateRenderSettingForFitToScreen(ProcessingRenderEnum.Crop, _imageStorage, operation.CropAdjustment);
            _processingManager.AddRenderOperationFitToScreen(renderSetting);
            // Queued on the fit-to-screen queue after its render, so CropProcessingEvent is
            // published only once that queue reaches this point.
            _processingManager.EnqueueOperationFitToScreen(new PauseOperation(FinishCropProcessing));
        }

        private void FinishCropProcessing(IProcessingExtended processing)
        {
            _eventAggregator.GetEvent<CropProcessingEvent>().Publish(true);
        }
    }
}
