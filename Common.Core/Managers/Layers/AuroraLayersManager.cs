/*
 * Loads an image into the layer stack and keeps the stored image load state and the UI in step
 * with the image processor. The constructor registers ImageProcessorUpdateCallback with the
 * processing manager. LoadImageWaitRender opens an update batch and adds the image layer,
 * optionally replacing the original with a middle image. It records and announces the load state,
 * then adds an adjustment layer with its filter group. On each processor update, the callback
 * reads the new state, refreshes image info from the base layer, stores the state, re-applies the
 * base layer's image data as the original and raises the UI event.
 */
using System;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using CyraTo;
using System.Windows;
using Common.Core.Controllers;

namespace Common.Core.Managers.Layers
{
    public class AuroraLayersManager : LayersManager
    {
        private UIController _uiController;

        public AuroraLayersManager(
            IProcessingManager processingManager,
            CacheManager cacheManager,
            IImageStorage imageStorage,
            UIController uiController,
            INumberGeneratorService numberGenerator
            ) : base(
                processingManager,
                cacheManager,
                imageStorage,
                uiController,
                numberGenerator
                )
        {
            // The base constructor has already run with this controller by the time a null value
            // makes construction throw NullReferenceException here.
            _uiController = uiController ?? throw new NullReferenceException();
            
            // Routes the processor's update notifications to ImageProcessorUpdateCallback.
            ProcessingManager.SetImageProcessorUpdateCallback(ImageProcessorUpdateCallback);
        }

        public override ILayer LoadImageWaitRender(MiplImage image, string cacheNameImageFile, string layerName, MiplImageData middleImage, bool isNewDocument)
        {
            BeginUpdate();
            AddInitialImageLayer(image, cacheNameImageFile, layerName, true);

            if (middleImage != null)
            {
                ChangeOriginal(middleImage);
            }

            // The chained assignment writes the converted load state into image storage and into
            // the local variable in one step.
            ImageLoadState state = ImageStorage.ImageState.ImageLoadState = (ImageLoadState)(image.GetLoadState());
            _uiController.RaiseImageLoadStateChanged(state);

            ILayer baseLayer = AddInitialAdjustmentLayer(image);
            CreateFilterGroup(baseLayer);

            // For an existing document the batch opened by BeginUpdate is not closed in this
            // method.
            if (isNewDocument)
            {
                EndUpdateWaitRender();
            }

            return baseLayer;
        }

        private void ImageProcessorUpdateCallback()
        {
            ImageLoadState newState = (ImageLoadState)(GetCurrentLoadState());

            UpdateImageInfo(newState);
            ImageStorage.ImageState.ImageLoadState = newState;

            UpdateOriginal();

            _uiController.RaiseImageLoadStateChanged(newState);
        }

        private void UpdateImageInfo(ImageLoadState state)
        {
            // FirstOrDefault yields null when no layer is marked as base, and that null is passed
            // on to GetImageInfo.
            ILayer baseLayer = Layers.FirstOrDefault(l => l.IsBaseLayer);
            state.ImageInfo = ImageStorage.GetImageInfo(baseLayer);
            ImageStorage.SetImageInfo(state.ImageInfo);
        }

        private void UpdateOriginal()
        {
            MiplImageData original = Layers.FirstOrDefault(l => l.IsBaseLayer)?.ImageSource.GetImageData();

            // Covers both a missing base layer and a base layer whose image source returns no
            // data; no update batch is opened in either case.
            if(original == null)
            {
                return;
            }

            // ChangeOriginal is wrapped in its own update batch, which EndUpdateRenderOriginal
            // closes.
            BeginUpdate();

            ChangeOriginal(original);

            EndUpdateRenderOriginal();
        }
    }
}
