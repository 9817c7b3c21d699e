/*
 * Suspends zoom rendering while the image is being dragged and restores it afterwards.
 * StartMoveImage switches zoom rendering off. StopMoveImage switches it back on and queues one
 * zoom render built from the current image state. No flag records whether a move is in progress,
 * so calls are not checked for pairing.
 */
using Common.Core.Interfaces;
using CyraTo;
using Common.Core.DataModels;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Logics;
using Prism.Events;
using System.Windows;

namespace Common.Core.Managers
{
    public class MoveManager
    {
        private readonly IEventAggregator _eventAggregator;

        private IProcessingManager _processingManager;

        private IImageStorage _imageStorage;
        private LayersSettingsHelper _layersSettingsHelper;

        public MoveManager(IProcessingManager processingManager, IImageStorage imageStorage)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;

            Init();
        }

        public void StartMoveImage()
        {
            MoveOperationStart();
        }

        public void StopMoveImage()
        {
            MoveOperationFinished();
        }

        private void Init()
        {
            _layersSettingsHelper = new LayersSettingsHelper();
        }

        private void MoveOperationStart()
        {
            _processingManager.IsRenderZoom(false);
        }

        private void MoveOperationFinished()
        {
            _processingManager.IsRenderZoom(true);

            var ImagesGridSize = _imageStorage.ImageState.ImageStateInfo.ImagesGridSize;
            // With a grid size of, for example, 0 by 600, rendering is re-enabled but no render is
            // queued.
            if(ImagesGridSize.Width > 0 && ImagesGridSize.Height > 0)
            {
                RenderSetting setting = _layersSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState);
                _processingManager.AddRenderOperationZoom(setting);
            }
        }
    }
}
