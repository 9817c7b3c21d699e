/*
 * Prepares one layer for a transform using separate foreground and background processor settings,
 * then passes the resulting TransformImages to a callback.
 */
using System;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.Core.Operations.Layers
{
    class PrepareTransformOperation : ProcessingOperation
    {
        private Action<TransformImages> Action { get; set; }
        private UInt32 LayerID { get; set; }
        private ImageProcessorSettingsWrapper _bkgSettings;
        private ImageProcessorSettingsWrapper _frgSettings;

        public PrepareTransformOperation(
            UInt32 layerID,
            ImageProcessorSettingsWrapper foregroundSettings,
            ImageProcessorSettingsWrapper backgroundSettings,
            Action<TransformImages> action)
        {
            LayerID = layerID;
            Action = action;
            // The constructor takes foreground before background, and Execute passes them to
            // PrepareTransform in that same order.
            _frgSettings = foregroundSettings;
            _bkgSettings = backgroundSettings;
        }
        public override void Execute(IProcessingExtended processingManager)
        {
            var transformImages = processingManager?.PrepareTransform(LayerID, _frgSettings, _bkgSettings);
            // Runs even with a null manager, and then receives null.
            Action?.Invoke(transformImages);
        }
    }
}
