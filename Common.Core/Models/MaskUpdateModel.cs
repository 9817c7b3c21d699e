/*
 * Fetches a layer's mask thumbnail, and optionally its compressed mask, by queuing a
 * PauseOperation and blocking until the callback stores the results and sets the handle. The flag
 * fixed at construction decides whether the compressed mask is read. When only the preview is
 * updated, CompressedMask keeps whatever an earlier call left there, or null.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media.Imaging;

namespace Common.Core.Models
{
    public class MaskUpdateModel
    {
        BitmapSource _imageMask;
        public BitmapSource ImageMask => _imageMask;

        List<byte> _compressedMask;
        public List<byte> CompressedMask => _compressedMask;

        IProcessingManager _processingManager;
        ManualResetEventSlim _resetPauseOperation;
        uint _idLayer;
        bool _isUpdateOnlyPreview;

        public MaskUpdateModel(IProcessingManager processingManager, bool isUpdateOnlyPreview)
        {
            _processingManager = processingManager;
            _isUpdateOnlyPreview = isUpdateOnlyPreview;
        }

        /// <summary>
        /// A fresh wait handle per call keeps a signal from a previous call from releasing this
        /// wait early.
        /// </summary>
        public void MaskUpdate(uint idLayer)
        {
            _resetPauseOperation = new ManualResetEventSlim();
            Update(idLayer);
        }

        void Update(uint idLayer)
        {
            _idLayer = idLayer;

            _resetPauseOperation.Reset();

            PauseOperation newcOperation = new PauseOperation(GetLayerMaskProccessing);

            _processingManager.EnqueueOperationZoom(newcOperation);

            _resetPauseOperation.Wait();
        }

        void GetLayerMaskProccessing(IProcessingExtended processing)
        {
            _imageMask = processing.GetMaskThumbnail(_idLayer);

            if (!_isUpdateOnlyPreview)
            {
                _compressedMask = processing.GetMask(_idLayer);
            }

            _resetPauseOperation.Set();
        }
    }
}
