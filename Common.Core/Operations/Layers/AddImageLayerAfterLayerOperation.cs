/*
 * Unpacks an AddImageLayerParameters bundle into an image, a new layer ID and a placement object
 * that holds the insert-after layer, the invert-crop flag, the mapping mode and the rotation flag.
 * On execution it adds the image as a new layer with that placement.
 */
using System;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Layers
{
    class AddImageLayerAfterLayerOperation : ProcessingOperation
    {
        public MiplImage MiplImage { get; set; }
        public UInt32 NewLayerID { get; set; }
        private AddLayerParameters AddLayerParameters { get; set; }

        public AddImageLayerAfterLayerOperation(AddImageLayerParameters parameters)
        {
            MiplImage = parameters.MiplImage;
            // When parameters.Id is null, NewLayerID keeps its default of zero.
            if (parameters.Id != null)
                NewLayerID = (UInt32)parameters.Id;
            AddLayerParameters = new AddLayerParameters(parameters.LayerAfterId, parameters.DoInvertCrop, parameters.ImageMappingMode, parameters.IgnoreRotation);
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (AddLayerParameters == null)
                processingManager?.AddAdjustmentLayer(NewLayerID);
            else
                processingManager?.AddImageLayer(MiplImage, NewLayerID, AddLayerParameters);
        }
    }
}
