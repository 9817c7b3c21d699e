/*
 * A thin null-guarded facade that the view uses to zoom and pan through an image state. Each call
 * forwards unchanged to the state set by LoadModel. While none is set, commands are ignored and
 * IsCanMoveImage reports false. UnloadModel only drops the reference, since this class subscribes
 * to nothing.
 */
using Common.Core.Interfaces;
using System.Windows;
using Common.Infrastructure.Enums;

namespace Common.GLImageView.Models
{
    public class MoveModel
    {
        #region Private Fields

        private IImageState _imageState;

        #endregion
    
        #region Public Methods

        /// <summary>
        /// scaleDelta and newPosition are passed through untouched; how they are interpreted is up
        /// to the image state.
        /// </summary>
        public void ZoomScaleToPointChange(int scaleDelta, Point newPosition)
        {
            if (_imageState == null)
            {
                return;
            }
            _imageState.ZoomScaleToPointChange(scaleDelta, newPosition);
        }

        public void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newZoomPosition)
        {
            if (_imageState == null)
            {
                return;
            }
            _imageState.ZoomToPointWithZoomModeChange(zoomMode, newZoomPosition);
        }

        public void MoveImage(Vector offset, Point currentPosition)
        {
            if (_imageState == null)
            {
                return;
            }
            _imageState.MoveImage(offset, currentPosition);
        }

        public void ZoomModeChange(ZoomModeEnum zoomMode)
        {
            if (_imageState == null)
            {
                return;
            }
            _imageState.ZoomModeChange(zoomMode);
        }

        public bool IsCanMoveImage()
        {
            if (_imageState == null)
            {
                return false;
            }
            return _imageState.IsCanMoveImage();
        }

        public void LoadModel(IImageState imageState)
        { 
            _imageState = imageState;
        }

        public void UnloadModel()
        {
            _imageState = null;
        }

        #endregion
    }
}
