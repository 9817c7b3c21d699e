/*
 * Sets an image mapping mode and a rotation-ignore flag on the layer with the given ID through the
 * processing manager. The call is skipped when the manager is null.
 */
using Common.Core.Interfaces;
using CyraTo;
using System;

namespace Common.Core.Operations.Layers
{
    public class SetImageMappingModeOperation : ProcessingOperation
    {

        public ImageMappingModes ImageMappingMode { get; set; }
        public UInt32 LayerId { get; set; }
        public bool IgnoreRotation { get; set; }

        public SetImageMappingModeOperation(UInt32 layerId, ImageMappingModes imageMappingMode,
            bool ignoreRotation)
        {
            LayerId = layerId;
            ImageMappingMode = imageMappingMode;
            IgnoreRotation = ignoreRotation;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetImageMappingMode(LayerId, ImageMappingMode, IgnoreRotation);
        }
    }
}
