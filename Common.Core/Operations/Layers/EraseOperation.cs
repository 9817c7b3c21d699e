/*
 * Erases on one layer and passes the resulting image to a callback. With a null manager the
 * callback still runs and receives null.
 */
using System;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Layers
{
    class EraseOperation : ProcessingOperation
    {
        private UInt32 OperateOnLayerID { get; set; }
        private Action<MiplImage> Action { get; set; }
        public EraseOperation(UInt32 operateOnLayerID, Action<MiplImage> action)
        {
            OperateOnLayerID = operateOnLayerID;
            Action = action;
        }
        public override void Execute(IProcessingExtended processingManager)
        {
            var image = processingManager?.Erase(OperateOnLayerID);
            Action?.Invoke(image);
        }
    }
}
