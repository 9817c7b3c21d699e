using System.Windows;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.UserControls.Controls.Models
{
    /// <summary>
    /// The erase module: strokes paint the mask of an erase layer made over the current layer,
    /// as the brush paints a layer's mask; leaving the module erases what the mask covers and
    /// keeps the result as a layer.
    /// </summary>
    public class EraseModel
    {
        private IImageDocument _imageDocument;
        private uint _eraseLayerID;
        private string _layerName;

        public void NavigateTo(IImageDocument document)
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
        public void NavigateFrom()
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

        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            _imageDocument.BrushService.SetBrushSetting(brushSetting);
        }

        public void StartStroke()
        {
            _imageDocument.BrushService.StartBrush();
        }

        public void Stroke(Point point)
        {
            _imageDocument.BrushService.Stroke(point);
        }

        /// <summary>
        /// The erase layer's mask is stored once the stroke ends; the erase reads it.
        /// </summary>
        public void StopStroke()
        {
            _imageDocument.BrushService.FinishBrush();
            _imageDocument.LayersManager.LayerMaskUpdate(_eraseLayerID, false);
        }
    }
}
