/*
 * Fetches a layer's empty-mask parameters by queuing a PauseOperation on the processing manager
 * and blocking the calling thread. The only Set call is in GetLayerMaskProccessing, so the wait
 * ends only after it has stored the result. The layer ID and the wait handle are fields shared
 * with that callback, so MaskEmptyParameters holds this call's result only after MaskGetIsEmpty
 * returns.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using CyraTo;
using System.Threading;

namespace Common.Core.Models
{
    public class GetEmptyMaskModel
    {
        MiplMaskEmptyParameters _maskEmptyParameters;
        public MiplMaskEmptyParameters MaskEmptyParameters => _maskEmptyParameters;

        IProcessingManager _processingManager;
        ManualResetEventSlim _resetPauseOperation;
        uint _idLayer;

        public GetEmptyMaskModel(IProcessingManager processingManager)
        {
            _processingManager = processingManager;
        }

        /// <summary>
        /// Each call makes a new wait handle, so a signal left over from an earlier call cannot end
        /// this wait.
        /// </summary>
        public void MaskGetIsEmpty(uint idLayer)
        {
            _resetPauseOperation = new ManualResetEventSlim();

            GetIsMaskEmpty(idLayer);
        }

        void GetIsMaskEmpty(uint idLayer)
        {
            _idLayer = idLayer;

            _resetPauseOperation.Reset();

            PauseOperation newcOperation = new PauseOperation(GetLayerMaskProccessing);

            _processingManager.EnqueueOperationZoom(newcOperation);

            _resetPauseOperation.Wait();
        }

        void GetLayerMaskProccessing(IProcessingExtended processing)
        {
            _maskEmptyParameters = processing.GetMaskEmptyParameters(_idLayer);

            _resetPauseOperation.Set();
        }
    }
}
