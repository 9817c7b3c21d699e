/*
 * Renders small preview images of presets from a copy of the main image processing. StartUpdate
 * queues a pause operation on the main processing and blocks until CopyProcessing, run by that
 * operation, builds a preview copy and sets the event. GetPreviewImage waits on the same event,
 * then passes the copy, the selected layer and a centred crop rectangle to a new PresetUpdateModel
 * for each preset. StopUpdate sets the event and drops the copy, after which GetPreviewImage
 * returns null. StartUpdate must run before GetPreviewImage, because the event is created there.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Presets
{
    public class PresetsUpdateModel
    {
        private readonly IProcessingManager _processingManager;
        private readonly IImageStorage _imageStorage;
        /// <summary>
        /// A new event is created for each StartUpdate; it stays unset until the copy exists or
        /// StopUpdate runs.
        /// </summary>
        private ManualResetEventSlim _resetEventCopyProcessing = null;
        private IProcessing _copyProcessing;
        private readonly ILayersManager _layersManager;
        private uint _idLayerSelect;
        private readonly INumberGeneratorService _numberGenerator;
        /// <summary>
        /// Output size of each preview; the crop rectangle is given the same aspect ratio.
        /// </summary>
        private readonly Size _previewSize = new Size(272, 170);
        /// <summary>
        /// Stays an empty rectangle when no image storage is passed in.
        /// </summary>
        private readonly Rectangle _previewRect;
        private ProcessingSettings _processingSettings;

        #region Interface

        public PresetsUpdateModel(IProcessingManager processingManager, IImageStorage imageStorage,
            ILayersManager layersManager, INumberGeneratorService numberGenerator, 
            ProcessingSettings processingSettings)
        {
            if (processingSettings == null)
                throw new Exception("ProcessingSettings is null");

            _processingSettings = processingSettings;

            _processingManager = processingManager;
            _layersManager = layersManager;
            _imageStorage = imageStorage;
            _numberGenerator = numberGenerator;

            if (imageStorage != null)
                _previewRect = GetProcessingRect(imageStorage.ImageInfo.CurrentImageSize);
        }
        /// <summary>
        /// Run update of the preview
        /// </summary>
        /// <param name="idLayerSelect">Selected layer ID</param>
        public void StartUpdate(uint idLayerSelect)
        {
            // A fresh, unset event for each start, so waiters block until this round's copy is
            // ready.
            _resetEventCopyProcessing = new ManualResetEventSlim();
            _resetEventCopyProcessing.Reset();

            _idLayerSelect = idLayerSelect;

			var operation = new PauseOperation(CopyProcessing);
            _processingManager.EnqueueOperationMain(operation);
            // Blocks the caller until CopyProcessing has run on the main queue or StopUpdate sets
            // the event.
            _resetEventCopyProcessing.Wait();
        }

        /// <summary>
        /// Stop processing
        /// </summary>
        public void StopUpdate()
        {
            CleanCopyProcessing();
        }

        public BitmapSource GetPreviewImage(IFiltersGroupDTO preset)
        {
            _resetEventCopyProcessing.Wait();
            // A null copy here means StopUpdate ran before or instead of CopyProcessing.
            if (_copyProcessing == null)
                return null;
            PresetUpdateData data = new PresetUpdateData(_processingManager, _imageStorage, _layersManager,
                _numberGenerator, _idLayerSelect, _copyProcessing, preset, _previewSize, _previewRect);
            PresetUpdateModel model = new PresetUpdateModel(_processingManager, data);
            var bitmap = model.GetPreviewImage();
            return bitmap;
        }

        #endregion

        private void CleanCopyProcessing()
        {
            if (_resetEventCopyProcessing != null)
            {
                // Setting the event releases any thread blocked in StartUpdate or GetPreviewImage.
                _resetEventCopyProcessing.Set();
            }

            if (_copyProcessing != null)
            {
                _copyProcessing = null;
            }
        }

        private void CopyProcessing(IProcessingExtended processingMain)
        {
            // Runs as the pause operation with the main processing passed in; the image processor
            // is copied without the effects in ListNoRenderEffects.
            var copyProcessing = new Processing.Processing(
                processingMain.CopyMiplImageProcessorForPreview(PresetUpdateModel.ListNoRenderEffects),
                ProcessingTypeEnum.Preview, _processingSettings, processingMain.FlipRotateInfo);

            _copyProcessing = copyProcessing;
            _resetEventCopyProcessing.Set();
        }

        /// <summary>
        /// Finds the largest centred region with the preview's aspect ratio that fits in the image.
        /// For 4000x2000, the ratios are 272/4000=0.068 and 170/2000=0.085. The larger one, 0.085,
        /// gives a 3200x2000 region at (400, 0).
        /// </summary>
        private Rectangle GetProcessingRect(Size imageSize)
        {
            var widhtRation = (double) _previewSize.Width/(double) imageSize.Width;
            var heightRation = (double) _previewSize.Height/(double) imageSize.Height;
            var ration = Math.Max(widhtRation, heightRation);

            Size processingSize = new Size((int)Math.Round(_previewSize.Width / ration),
               (int)Math.Round(_previewSize.Height / ration));

            return new Rectangle(new Point((imageSize.Width - processingSize.Width) / 2,
                (imageSize.Height - processingSize.Height) / 2), processingSize);
        }
    }
}
