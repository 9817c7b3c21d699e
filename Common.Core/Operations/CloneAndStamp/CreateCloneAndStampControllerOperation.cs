/*
 * Queued command that creates a clone-stamp controller for the layer ID given at construction and
 * then calls the completion callback. The callback runs even when the processing interface is null
 * and no controller was created.
 */
using Common.Core.Interfaces;
using System;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class CreateCloneAndStampControllerOperation : ProcessingOperation
    {
        Action Completed { get; set; }
        uint LayerID { get; set; }

        public CreateCloneAndStampControllerOperation(uint layerID, Action completed)
        {
            LayerID = layerID;
            Completed = completed;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.CreateMiplCloneAndStampController(LayerID);
            }

            Completed?.Invoke();
        }
    }
}
