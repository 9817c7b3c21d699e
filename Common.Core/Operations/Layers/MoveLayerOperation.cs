/*
 * Moves one layer over another, both identified by ID, through the processing manager. Nothing
 * happens when the manager is null.
 */
using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    class MoveLayerOperation : ProcessingOperation
    {
        public UInt32 LayerID { get; set; }
        public UInt32 MoveOverLayerID { get; set; }
        public MoveLayerOperation(UInt32 layerID, UInt32 moveOverLayerID)
        {
            LayerID = layerID;
            MoveOverLayerID = moveOverLayerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
                return;
            processingManager.MoveLayer(LayerID, MoveOverLayerID);
        }
    }
}
