/*
 * Holds export parameters and processor settings. On execution it asks the processing manager to
 * export the image with them, then invokes the completion callback.
 */
using System;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Processing;
using CyraTo;

namespace Common.Core.Operations
{
    class ExportImageOperation : ProcessingOperation
    {
        private MiplExportParameters _parameters;
        private ImageProcessorSettingsWrapper _imageProcessorSettings;
        private Action _callback;
        public ExportImageOperation(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, Action callback)
        {
            _parameters = parameters;
            _imageProcessorSettings = imageProcessorSettings;
            _callback = callback;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ExportImage(_parameters, _imageProcessorSettings);
            // The callback runs even when the manager is null and nothing was exported, so it
            // signals that execution ended, not that an export happened.
            _callback?.Invoke();
        }
    }
}
