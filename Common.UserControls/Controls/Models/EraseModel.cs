using Common.Brush.Models;
using Common.Core.Interfaces;

namespace Common.UserControls.Controls.Models
{
    /// <summary>
    /// The erase module: the brush strokes paint the mask of an erase layer made over the current
    /// layer; leaving the module erases what the mask covers and keeps the result as a layer.
    /// </summary>
    public class EraseModel : BrushMaskModel
    {
        private uint _eraseLayerID;
        private string _layerName;

        public override void NavigateTo(IImageDocument document)
        {
            _imageDocument = document;

            if (_imageDocument == null)
                return;

            ILayer layer = _imageDocument.LayersManager.CurrentLayer;
            _layerName = layer.Name;
            _eraseLayerID = _imageDocument.LayersService.PrepareErase(layer.ID, _layerName);
            _imageDocument.BrushService.CreateMiplBrushController(_eraseLayerID);
        }

        /// <summary>
        /// With nothing painted there is nothing to erase and the session is cancelled.
        /// </summary>
        public override void NavigateFrom()
        {
            if (_imageDocument == null)
                return;

            _imageDocument.BrushService.FreeResources();
            uint erasedLayerID = _imageDocument.LayersService.Erase(_eraseLayerID, _layerName);
            if (erasedLayerID == 0)
                _imageDocument.LayersManager.CancelErase();
            else
                _imageDocument.LayersService.CompleteErase(erasedLayerID);

            _imageDocument = null;
        }
    }
}
