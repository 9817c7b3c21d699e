/*
 * Adds a given image as a new layer under a caller-chosen ID when executed, and does nothing if
 * the processing manager is null.
 */
using Common.Core.Interfaces;
using CyraTo;
using System;

namespace Common.Core.Operations.Layers
{
    class AddImageLayerOperation : ProcessingOperation
    {
        public UInt32 NewLayerID { get; set; }
        public MiplImage MiplImage { get; set; }
        public AddImageLayerOperation(MiplImage miplImage, UInt32 id)
        {
            NewLayerID = id;
            MiplImage = miplImage;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.AddImageLayer(MiplImage, NewLayerID);
        }
    }
}
