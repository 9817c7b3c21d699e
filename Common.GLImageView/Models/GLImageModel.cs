/*
 * Forwards a document's original and current images, its current size and the flip/rotate
 * orientation to a view as events. LoadModel hooks the document's image-storage events and an
 * aggregator flip/rotate event, then pushes the present images immediately so the view starts
 * populated. UnloadModel first pushes null images to clear the view, then detaches everything. All
 * size notifications go through one de-duplicating method that remembers the last size sent, so
 * repeated changes at the same size are reported once.
 */
using System;
using System.Drawing;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.FlipRotateEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using CyraTo;
using Prism.Events;

namespace Common.GLImageView.Models
{
    public class GLImageModel
    {
        #region Protected Fields

        protected readonly IEventAggregator _eventAggregator;

        #endregion

        #region Private Fields

        private IImageDocument _imageDocument;
        /// <summary>
        /// Kept so UnloadModel can remove exactly this subscription from the shared flip/rotate
        /// event.
        /// </summary>
        private SubscriptionToken _subscribeImageOrientation;
        /// <summary>
        /// Last size sent through ImageSizeChanged. It starts as the default 0×0, so a first size
        /// of 0×0 is not reported.
        /// </summary>
        private Size _imageSize;

        #endregion

        #region Public Events

        public event Action<ImageVary> ImageOriginalChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageOrientationEnum> ImageOrientationChanged;
        /// <summary>
        /// A public delegate field rather than an event, so outside code can assign or invoke it
        /// directly.
        /// </summary>
        public Action<Size> ImageSizeChanged;

        #endregion

        #region Public Constructors

        public GLImageModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        #endregion

        #region Public Methods

        public void LoadModel(IImageDocument imageDocument)
        {
            _imageDocument = imageDocument;
            if (_imageDocument == null)
            {
                return;
            }
            _imageDocument.ImageStorage.ImageCurrentChanged += OnImageCurrentChanged;
            _imageDocument.ImageStorage.ImageOriginalChanged += OnImageOriginalChanged;
            _subscribeImageOrientation = _eventAggregator.GetEvent<FlipRotateChanged>().Subscribe(OnFlipRotateEvents, ThreadOption.UIThread);
            SetCurrentValues();
        }

        public void UnloadModel()
        {
            if (_imageDocument == null)
            {
                return;
            }
            // Both handlers return early once _imageDocument is null, so these calls must come
            // before it is cleared. Listeners receive null images before the handlers are
            // detached.
            OnImageOriginalChanged(null);
            OnImageCurrentChanged(null);
            _imageDocument.ImageStorage.ImageCurrentChanged -= OnImageCurrentChanged;
            _imageDocument.ImageStorage.ImageOriginalChanged -= OnImageOriginalChanged;
            _eventAggregator.GetEvent<FlipRotateChanged>().Unsubscribe(_subscribeImageOrientation);
            _imageDocument = null;
        }

        #endregion

        #region Event Handlers

        private void OnFlipRotateEvents(FlipRotateInfo info)
        {
            if (info == null || _imageDocument == null)
            {
                return;
            }
            RaiseImageOrientationChanged(info.GetImageOrientation());
            // The current size is re-read after the orientation is raised and is sent only if it
            // differs from the last size reported.
            RaiseImageSizeChanged(_imageDocument.ImageStorage.ImageInfo.CurrentImageSize);
        }

        private void SetCurrentValues()
        {
            // With no document or no storage, nothing is pushed and the view stays as it is.
            if (_imageDocument?.ImageStorage == null)
            {
                return;
            }
            OnImageOriginalChanged(_imageDocument.ImageStorage.ImageOriginal);
            OnImageCurrentChanged(_imageDocument.ImageStorage.ImageCurrent);
        }

        private void OnImageOriginalChanged(ImageVary imageVary)
        {
            if (_imageDocument == null)
            {
                return;
            }
            // Size goes out before the image, so a size listener has already run when the image
            // listener receives the new image.
            RaiseImageSizeChanged(_imageDocument.ImageStorage.ImageInfo.CurrentImageSize);
            RaiseImageOriginalChanged(imageVary);
        }

        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (_imageDocument == null)
            {
                return;
            }
            RaiseImageSizeChanged(_imageDocument.ImageStorage.ImageInfo.CurrentImageSize);
            RaiseImageCurrentChanged(imageVary);
        }

        #endregion

        #region Raise Event Handlers

        private void RaiseImageOrientationChanged(ImageOrientationEnum imageOrientation)
        {
            ImageOrientationChanged?.Invoke(imageOrientation);
        }

        private void RaiseImageOriginalChanged(ImageVary image)
        {
            ImageOriginalChanged?.Invoke(image);
        }

        private void RaiseImageCurrentChanged(ImageVary image)
        {
            ImageCurrentChanged?.Invoke(image);
        }

        private void RaiseImageSizeChanged(Size size)
        {
            // Example: two image changes at 800×600 report the size once, and a later rotation to
            // 600×800 reports again. The stored size is updated only after listeners are invoked.
            if (_imageSize == size)
            {
                return;
            }
            ImageSizeChanged?.Invoke(size);
            _imageSize = size;
        }
        #endregion
    }
}
