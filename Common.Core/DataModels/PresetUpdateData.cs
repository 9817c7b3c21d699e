/*
 * Bundles the services and inputs a preset update works with into one object: processing manager,
 * image storage, layers manager, number generator, the CopyProcessing instance, the selected layer
 * ID, the preset, and the processing size and rectangle. Every property is get-only and set once
 * in the constructor; no argument is checked, so null services pass through as given.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels
{
    public class PresetUpdateData
    {
        public IProcessingManager ProcessingManager { get; }
        public IImageStorage ImageStorage { get; }
        public ILayersManager LayersManager { get; }
        public IProcessing CopyProcessing { get; }
        public uint IdLayerSelect { get; }
        public INumberGeneratorService NumberGenerator { get; }
        public IFiltersGroupDTO Preset { get; }
        public Size ImageProcessingSize { get; }
        public Rectangle ImageProcessingRect { get; }

        public PresetUpdateData(
            IProcessingManager processingManager,
            IImageStorage imageStorage,
            ILayersManager layersManager,
            INumberGeneratorService numberGenerator,
            uint idLayerSelect,
            IProcessing copyProcessing,
            IFiltersGroupDTO preset,
            Size imageProcessingSize,
            Rectangle imageProcessingRect)
        {
            ProcessingManager = processingManager;
            ImageStorage = imageStorage;
            NumberGenerator = numberGenerator;
            LayersManager = layersManager;
            IdLayerSelect = idLayerSelect;
            CopyProcessing = copyProcessing;
            Preset = preset;
            ImageProcessingSize = imageProcessingSize;
            ImageProcessingRect = imageProcessingRect;
        }
    }
}
