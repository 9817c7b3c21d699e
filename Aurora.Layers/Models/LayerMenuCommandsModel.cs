/*
 * Forwards layer menu commands to the layers service of the current image document, looking up
 * AuroraImageDocumentContainer.Instance.CurrentImageDocument again on each call, so a command acts
 * on whichever document is current at that moment. Every method but AddImageLayer passes its
 * arguments straight through and returns when the service call returns. AddImageLayer loads the
 * file in the background and adds the layer later.
 */
using System.Threading;
using System.Threading.Tasks;
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.LoadImage.Models;
using CyraTo;
using Path = System.IO.Path;

namespace Aurora.Layers.Models
{
    public class LayerMenuCommandsModel
    {
        public LayerMenuCommandsModel()
        {
            Init();
        }

        private void Init()
        {
        }

        public void AddAdjustmentLayer()
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService.AddAdjustmentLayerAfterCurrent();
        }

        public void AddImageLayer(string pathToFile)
        {
            // Loading runs on a pool thread, so this method returns before the layer exists.
            // The layer is added back on the caller's synchronization context when there is one.
            ILayersService layersService = AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService;
            // Captured here on the calling thread, because inside Task.Run the current context is
            // usually null. Without it, the layer would be added from a pool thread.
            SynchronizationContext callerContext = SynchronizationContext.Current;
            Task.Run(() => {
                var textureLoader = new TextureLoader();
                textureLoader.LoadImage(pathToFile, true, false);
                // If loading leaves Image null, the task ends quietly: no layer is added and the
                // caller gets no error.
                if (textureLoader.Image == null) return;
                // The layer goes to the document that was current at the call. The layer name is
                // the file name only, e.g. "sky.png".
                if (callerContext != null)
                    callerContext.Post(_ => layersService.AddImageLayerAfterCurrent(textureLoader.Image, Path.GetFileName(pathToFile), pathToFile), null);
                else
                    layersService.AddImageLayerAfterCurrent(textureLoader.Image, Path.GetFileName(pathToFile), pathToFile);
            });
        }

		public void ChangeLayerEnabled(uint id)
		{
			AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService.ChangeLayerEnabled(id);
		}

        public void RemoveLayer(uint id)
        {
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService.RemoveLayer(id);
        }
		/// <summary>
		/// This method, SetBlendMode and ReturnBlendModeAfterPreview pass layer id and mode through
		/// unchanged. Nothing here records a preview, so matching a preview with its later return
		/// is up to the caller and the service.
		/// </summary>
		public void PreviewBlendMode(uint id, BlendModeEnum blendMode)
		{
			AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService
                .PreviewBlendMode(id, blendMode);
		}

		public void SetBlendMode(uint id, BlendModeEnum blendMode)
		{
			AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService
                .SetBlendMode(id, blendMode);
		}

		public void ReturnBlendModeAfterPreview(uint layerID, BlendModeEnum blendMode)
		{
			AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService
                .ReturnBlendModeAfterPreview(layerID, blendMode);
		}

		public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode)
		{
			AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService
                .SetImageMappingMode(layerId, imageMappingMode);
		}
	}
}
