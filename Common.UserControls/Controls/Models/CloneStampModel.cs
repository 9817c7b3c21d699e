/*
 * Runs a clone-and-stamp session. NavigateTo prepares a clone-and-stamp layer from the current
 * layer and creates a controller for it. StartStroke, Stroke and StopStroke then pass pointer
 * input to the document's clone-and-stamp service. NavigateFrom completes the layer under the
 * saved name. Only NavigateTo and NavigateFrom check _imageDocument for null; the stroke and brush
 * methods rely on a prior NavigateTo with a document.
 */
using System.Windows;
using Common.Core.Interfaces;
using CyraTo;

namespace Common.UserControls.Controls.Models
{
    /// <summary>
    /// The clone and stamp module: strokes go to a clone-and-stamp layer over the current layer.
    /// The first press picks the point cloned from, each later drag stamps from there; leaving the
    /// module applies the strokes as a new layer.
    /// </summary>
    public class CloneStampModel
    {
        private IImageDocument _imageDocument;
        private uint _cloneAndStampLayerID;
        private string _layerName;
        /// <summary>
        /// Reset only in NavigateTo, so the clone point is picked once per session and every press
        /// after the first one stamps.
        /// </summary>
        private bool _isClonePointSet;
        /// <summary>
        /// True between a stamping press and its StopStroke. Stroke and StopStroke do nothing
        /// otherwise, so the press that sets the clone point draws nothing.
        /// </summary>
        private bool _isStroke;

        public void NavigateTo(IImageDocument document)
        {
            _imageDocument = document;

            if (_imageDocument == null)
                return;

            ILayer layer = _imageDocument.LayersManager.CurrentLayer;
            // Kept so that CompleteCloneAndStamp in NavigateFrom gets this name.
            _layerName = layer.Name;
            _isClonePointSet = false;
            _cloneAndStampLayerID = _imageDocument.LayersService.PrepareCloneAndStamp(layer.ID);
            _imageDocument.CloneAndStampService.CreateMiplCloneAndStampController(_cloneAndStampLayerID);
        }

        public void NavigateFrom()
        {
            if (_imageDocument == null)
                return;

            _imageDocument.LayersService.CompleteCloneAndStamp(_cloneAndStampLayerID, _layerName);
            // Clearing the document makes a second NavigateFrom return early instead of completing
            // the layer twice.
            _imageDocument = null;
        }

        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            _imageDocument.CloneAndStampService.SetBrushSetting(brushSetting);
        }

        public void StartStroke(Point point)
        {
            if (!_isClonePointSet)
            {
                _imageDocument.CloneAndStampService.SetClonePoint(point);
                _isClonePointSet = true;
                return;
            }

            _isStroke = true;
            // The stamp point is set before StartBrush, and the first stroke point is the press
            // point itself.
            _imageDocument.CloneAndStampService.SetStampPoint(point);
            _imageDocument.CloneAndStampService.StartBrush();
            _imageDocument.CloneAndStampService.Stroke(point);
        }

        public void Stroke(Point point)
        {
            if (_isStroke)
                _imageDocument.CloneAndStampService.Stroke(point);
        }

        public void StopStroke()
        {
            if (!_isStroke)
                return;

            _isStroke = false;
            _imageDocument.CloneAndStampService.FinishBrush(null);
        }
    }
}
