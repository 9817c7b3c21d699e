/*
 * Drives the partial-image overlay for the visible region of a document. It reports the part size,
 * passes on zoomed images that match the current visible rectangle, and toggles the overlay's
 * visibility. Any move, update start or state change hides the overlay and notifies the document's
 * move manager. Only an original zoomed image whose processed rectangle equals the visible one
 * shows it again. LoadModel subscribes five document events and pushes an initial hidden, stopped
 * state; UnloadModel detaches the same five.
 */
using System;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using System.Windows;

namespace Common.GLImageView.Models
{
    public class PartImageModel
    {
        #region Private Fields

        private IImageDocument _imageDocument;
        /// <summary>
        /// Last scale and grid size seen by OnImageStateInfoChanged. Both start at their default
        /// zero values, so the first info with non-zero values always counts as a change.
        /// </summary>
        private double _scale;
        private Size _imagesGridSize;

        #endregion
    
        #region Public Actions

        public Action<ImageVary> ImageCurrentChanged;
        public Action<ImageVary> ImageOriginalChanged;
        public Action<Size> PartImageSizeChanged;
        public Action<bool> PartImagesVisibleChanged;
        public Func<Size> GetSizeView;

        #endregion

        #region Public Methods

        public void ImageStartChange()
        {
            StartMove();
        }
    
        public void ImageStopChange()
        {
            StopMove();
        }
        /// <summary>
        /// The part size sent out is read from the document's image state rather than taken from
        /// the size argument.
        /// </summary>
        public void GridSizeChanged(Size size)
        { 
            RaisePartImageSizeChanged();
        }

        public void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            // Uses exact equality on the double scale. Example: a repeat event with scale 0.5 and
            // the same grid size does nothing, while any change re-sends the part size and stops
            // movement.
            if (imageStateInfo.Scale == _scale && imageStateInfo.ImagesGridSize == _imagesGridSize)
            {
                return;
            }
            _imagesGridSize = imageStateInfo.ImagesGridSize;
            _scale = imageStateInfo.Scale;
            RaisePartImageSizeChanged();
            // StopMove also hides the overlay, so after a zoom or resize it stays hidden until a
            // matching original zoomed image arrives.
            StopMove();
        }

        public void LoadModel(IImageDocument imageDocument)
        {
            _imageDocument = imageDocument;
            if (_imageDocument == null)
            {
                return;
            }
            _imageDocument.ImageStorage.ImageOriginalZoomChanged += OnImageOriginalZoomChanged;
            _imageDocument.ImageStorage.ImageCurrentZoomChanged += OnImageCurrentZoomChanged;
            _imageDocument.ImageStorage.ImageState.ImageStateInfoChanged += OnImageStateInfoChanged;
            _imageDocument.ImageStorage.ImageState.ImageUpdated += OnImageUpdated;
            _imageDocument.ImageStorage.ImageState.ImageUpdating += OnImageUpdating;
            // Runs after subscribing, so the view starts with the overlay hidden, the current part
            // size, and movement stopped.
            SetCurrentValues();
        }

        public void UnloadModel()
        {
            if (_imageDocument == null)
            {
                return;
            }
            _imageDocument.ImageStorage.ImageOriginalZoomChanged -= OnImageOriginalZoomChanged;
            _imageDocument.ImageStorage.ImageCurrentZoomChanged -= OnImageCurrentZoomChanged;
            _imageDocument.ImageStorage.ImageState.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _imageDocument.ImageStorage.ImageState.ImageUpdated -= OnImageUpdated;
            _imageDocument.ImageStorage.ImageState.ImageUpdating -= OnImageUpdating;
            _imageDocument = null;
        }

        #endregion

        #region Private Methods

        private void SetCurrentValues()
        {
            RaisePartImagesVisibleChanged(false);
            RaisePartImageSizeChanged();
            StopMove();
        }
    
        private void OnImageUpdating()
        {
            StartMove();
        }

        private void OnImageUpdated()
        {
            StopMove();
        }

        private void OnImageCurrentZoomChanged(ImageVary imageVary)
        {
            if (_imageDocument == null)
            {
                return;
            }
            if ( imageVary == null )
            {
                return;
            }
            // The image is forwarded only if it was produced for the rectangle visible now and
            // carries a GL image, so a result for an earlier rectangle after further panning is
            // dropped. Current images never change visibility.
            if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() == imageVary.ProcessedRect && imageVary.GLImage != null)
            {
                RaiseImageCurrentChanged(imageVary);
            }

        }

        private void OnImageOriginalZoomChanged(ImageVary imageVary)
        {
            if (_imageDocument == null)
            {
                return;
            }
            if ( imageVary == null )
            {
                return;
            }
            // Same check as for the current image, but a match also shows the overlay. This is the
            // only path that sets visibility to true.
            if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() == imageVary.ProcessedRect && imageVary.GLImage != null)
            {
                RaiseImageOriginalChanged(imageVary);
                RaisePartImagesVisibleChanged(true);
            }
        }

        #endregion

        #region Raise Event Handlers
        private void RaiseImageCurrentChanged(ImageVary image)
        {
            ImageCurrentChanged?.Invoke(image);
        }

        private void RaiseImageOriginalChanged(ImageVary image)
        {
            ImageOriginalChanged?.Invoke(image);
        }
    
        private void RaisePartImagesVisibleChanged(bool IsVisible)
        {
            PartImagesVisibleChanged?.Invoke(IsVisible);
        }

        private void RaisePartImageSizeChanged()
        {
            // With no document no size is sent, whereas StartMove and StopMove still raise
            // visibility in that case.
            if (_imageDocument == null)
            {
                return;
            }
            Size size = _imageDocument.ImageStorage.ImageState.GetPartImageSize();
            PartImageSizeChanged?.Invoke(size);
        }

        private void StartMove()
        {
            RaisePartImagesVisibleChanged(false);
            // Visibility is raised even with no document loaded; the move manager is called only
            // when one is.
            _imageDocument?.MoveManager.StartMoveImage();
        }

        private void StopMove()
        {
            RaisePartImagesVisibleChanged(false);
            _imageDocument?.MoveManager.StopMoveImage();
        }

        #endregion
    }
}
