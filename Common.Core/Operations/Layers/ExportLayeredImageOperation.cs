/*
 * Exports an image through the processing manager using given parameters, processor settings and
 * an explicit layer list, then invokes a completion callback.
 */
using System;
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Layers
{
    class ExportLayeredImageOperation : ProcessingOperation
    {
        private MiplExportParameters _parameters;
        private ImageProcessorSettingsWrapper _imageProcessorSettings;
        private List<ILayer> _layers;
        private Action _callback;
        public ExportLayeredImageOperation(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, List<ILayer> layers, Action callback)
        {
            _parameters = parameters;
            _imageProcessorSettings = imageProcessorSettings;
            // The layer list is stored as given, not copied, so changes the caller makes to it
            // before execution are seen by the export.
            _layers = layers;
            _callback = callback;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ExportImage(_parameters, _imageProcessorSettings, _layers);
            // Runs even if the manager was null and no export took place.
            _callback?.Invoke();
        }
    }
}
