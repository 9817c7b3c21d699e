/*
 * Tracks one image document at a time and passes its zoomed image on to listeners, but only when
 * that image was rendered for the area now visible. NavigateTo and FromFullScreenNavigateTo both
 * store the document and subscribe to its ImageCurrentZoomChanged. NavigateTo also resets the
 * layer layout and publishes true on the zoom, compare and quick-compare toolbar events.
 * NavigateFrom removes the handler only from the document currently stored, then forgets it.
 */
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.Hand.Models
{
    public class HandModel
    {
        #region protected.

        protected readonly IEventAggregator _eventAggregator;

        #endregion

        private IImageDocument _imageDocument;

        /// <summary>
        /// Иницализирует новый экземпляр класса <see cref="HandModel" />.
        /// </summary>
        public HandModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        /// <summary>
        /// Raised with the new bitmap, and only after OnImageCurrentChanged has checked the
        /// rectangle.
        /// </summary>
        public event System.Action<BitmapSource> ImageCurrentChanged;

        public void FromFullScreenNavigateTo(IImageDocument document)
        {
            if (document is null)
            {
                return;
            }

            _imageDocument = document;
            _imageDocument.ImageStorage.ImageCurrentZoomChanged += OnImageCurrentChanged;
        }

        public void NavigateTo(IImageDocument document)
        {
            if (document is null)
            {
                return;
            }

            document.LayersManager.SetCurrentModeLayout();

            _imageDocument = document;
            _imageDocument.ImageStorage.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(true);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);
        }

        public void NavigateFrom()
        {
            if (_imageDocument is null)
            {
                return;
            }

            _imageDocument.ImageStorage.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _imageDocument = null;
        }

        private void OnImageCurrentChanged(Core.DataModels.ImageVary imageVary)
        {
            if (imageVary is null)
            {
                return;
            }

            // The field is read once into a local, so the document that is null-checked is the
            // same one queried below, even if NavigateFrom clears the field.
            var document = _imageDocument;
            if (document is null)
            {
                return;
            }

            // An image rendered for a different rectangle than the one now visible is dropped
            // instead of being shown.
            if (document.ImageStorage.ImageState.GetVisibleImageRect() != imageVary.ProcessedRect)
            {
                return;
            }

            RaiseImageCurrentChanged(imageVary.Image);
        }

        private void RaiseImageCurrentChanged(BitmapSource image)
        {
            ImageCurrentChanged?.Invoke(image);
        }
    }
}
