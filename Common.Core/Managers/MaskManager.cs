/*
 * Turns mask commands for a layer into processing operations. Every command except copy is queued
 * on the zoom pipeline together with a zoom render request and a pause operation. When the pause
 * runs, it receives the zoom processing object and calls CopyMiplImageProcessor on it once for
 * each of the fit-to-screen, main and low pipelines. It then queues a fit-to-screen render. The
 * zoom pipeline is therefore the source that the other three pipelines are set from. ShowMask
 * queues nothing and only publishes an event.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.Mask;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Logics;
using CyraTo;
using Prism.Events;
using Common.Core.Events.DocumentEvents;

namespace Common.Core.Managers
{
    public class MaskManager
    {
        private readonly IEventAggregator _eventAggregator;

        private IProcessingManager _processingManager;
        private IImageStorage _imageStorage;
        private MaskSettingsHelper _maskSettingsHelper;

        public MaskManager(IProcessingManager processingManager, IImageStorage imageStorage)
        {
            // Taken from the shared event container rather than passed in like the other
            // dependencies.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;

            Init();
        }

        public void ClearMask(uint idLayer)
        {
            Enqueue(new ClearMaskOperation(idLayer), true);
        }

        public void InvertMask(uint idLayer)
        {
            Enqueue(new InvertMaskOperation(idLayer), true);
        }

        public void FillMask(uint idLayer)
        {
            Enqueue(new FillMaskOperation(idLayer), true);
        }

        public void CopyMask(uint idLayer)
        {
            // Copying is queued without a render or processor sync, so no views are redrawn.
            Enqueue(new CopyMaskOperation(idLayer), false);
        }

        public void PasteMask(uint idLayer)
        {
            Enqueue(new PasteMaskOperation(idLayer), true);
        }

        public void ShowMask(bool isShow)
        {
            var eve = _eventAggregator.GetEvent<ShowMask>();
            eve.Publish(isShow);
        }

        public void RemoveMask(uint idLayer)
        {
            Enqueue(new RemoveMaskOperation(idLayer), true);
        }

        private void Init()
        {
            _maskSettingsHelper = new MaskSettingsHelper();
        }

        /// <summary>
        /// The operation, the zoom render request and the pause are handed to the zoom pipeline in
        /// that order, so the processor copies are taken from the zoom pipeline after the mask
        /// operation was queued.
        /// </summary>
        private void Enqueue(ProcessingOperation operation, bool isRender)
        {
            _processingManager.EnqueueOperationZoom(operation);

            if (isRender)
            {
                _processingManager.AddRenderOperationZoom(_maskSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState));
                CopyProcessorFromZoomToFitToScreen();
            }
        }

        private void CopyProcessorFromZoomToFitToScreen()
        {
            // The pause carries CopyProcessorAndRender, which is invoked with the zoom pipeline's
            // processing object.
            PauseOperation operation = new PauseOperation(CopyProcessorAndRender);
            _processingManager.EnqueueOperationZoom(operation);
        }

        private void CopyProcessorAndRender(IProcessingExtended processingZoom)
        {
            SetMiplProcessorOperation operation;
           
            // Each of the three pipelines receives the result of its own CopyMiplImageProcessor
            // call.
            operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationFitToScreen(operation);

            operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationMain(operation);

            operation = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationLow(operation);

            // Only the fit-to-screen view gets a render request here; main and low only have their
            // processor set.
            RenderSetting setting = _maskSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState);
            _processingManager.AddRenderOperationFitToScreen(setting);
        }
    }
}
