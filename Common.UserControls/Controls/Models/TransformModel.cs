using System.Windows;
using System.Windows.Media;
using Common.Core.Interfaces;

namespace Common.UserControls.Controls.Models
{
    /// <summary>
    /// The transform module: a drag moves the current layer by the drag's length, in image
    /// pixels; the new matrix is set when the button is released.
    /// </summary>
    public class TransformModel
    {
        private IImageDocument _imageDocument;
        private Point _startPoint;
        private Point _endPoint;

        public void NavigateTo(IImageDocument document)
        {
            _imageDocument = document;
        }

        public void NavigateFrom()
        {
            _imageDocument = null;
        }

        public void StartMove(Point point)
        {
            _startPoint = point;
            _endPoint = point;
        }

        public void Move(Point point)
        {
            _endPoint = point;
        }

        public void StopMove()
        {
            ILayer layer = _imageDocument.LayersManager.CurrentLayer;
            Matrix matrix = layer.TransformMatrix;
            Vector offset = _endPoint - _startPoint;
            matrix.Translate(offset.X, offset.Y);
            _imageDocument.LayersService.SetTransformMatrix(layer.ID, matrix);
        }
    }
}
