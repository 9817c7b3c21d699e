/*
 * Relays compare and quick-compare visibility changes to the view through two bool events. Each
 * event is gated by a permission flag copied from control settings. Compare visibility comes from
 * the loaded document's image state: LoadModel subscribes to it and UnloadModel detaches.
 * Quick-compare visibility comes from an aggregator event subscribed once in the constructor, not
 * per document. LoadModel also resets the document's compare visibility to false, so each loaded
 * document starts with comparison hidden.
 */
using System;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.ImageView.Interfaces;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.GLImageView.Models
{
    public class CompareVisibilityModel
    {
        #region Protected Fields

        /// <summary>
        /// Taken from the shared event container in the constructor, so every instance publishes
        /// and subscribes on the same aggregator.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;

        #endregion

        #region Private Fields

        private IImageDocument _imageDocument;
        /// <summary>
        /// Both flags are copied from control settings on each LoadModel with a non-null document.
        /// They keep their last values after UnloadModel and are false until the first such load.
        /// </summary>
        private bool _isCanCompare;
        private bool _isCanQuickCompare;

        #endregion
    
        #region Public Events

        public event Action<bool> CompareVisibilityChanged;
        public event Action<bool> QuickCompareVisibilityChanged;

        #endregion
    
        #region Public Constructors

        public CompareVisibilityModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }
    
        #endregion

        #region Public Methodss

        /// <summary>
        /// A null document is stored as null and the method returns before the settings are read,
        /// so controlSettings is only touched when a document is given. The method does not detach
        /// a previously loaded document, so callers pair each LoadModel with UnloadModel.
        /// </summary>
        public void LoadModel(IControlSettings controlSettings, IImageDocument document)
        {
            _imageDocument = document;
            if (_imageDocument == null)
            { 
                return; 
            }
            _imageDocument.ImageStorage.ImageState.IsCompareVisibleChanged += OnImageCompareVisibilityChanged;
            _isCanCompare = controlSettings.IsCanCompare;
            _isCanQuickCompare = controlSettings.IsCanQuickCompare;
            // Runs after the handler is attached and forces the compare overlay hidden for the
            // newly loaded document.
            SetCurrentValues();
        }

        public void UnloadModel()
        {
            if (_imageDocument == null)
            {
                return;
            }
            _imageDocument.ImageStorage.ImageState.IsCompareVisibleChanged -= OnImageCompareVisibilityChanged;
            _imageDocument = null;
        }

        #endregion
    
        #region Private Methods

        private void Init()
        {
            // Delivered on the UI thread for the whole lifetime of the instance. It fires even
            // with no document loaded, but only passes through while quick compare is allowed.
            _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Subscribe(OnImageQuickCompareVisibilityChanged, ThreadOption.UIThread);
        }

        private void SetCurrentValues()
        {
            _imageDocument.ImageStorage.ImageState.SetIsCompareVisible(false);
        }
        #endregion
    
        #region Event Handlers

        private void OnImageCompareVisibilityChanged(bool isVisible)
        {
            // When compare is not allowed the change is dropped, so subscribers never hear about
            // compare visibility at all.
            if (_isCanCompare)
            {
                RaiseCompareVisibilityChanged(isVisible);
            }
        }

        private void OnImageQuickCompareVisibilityChanged(bool isVisible)
        {
            if (_isCanQuickCompare)
            {
                RaiseQuickCompareVisibilityChanged(isVisible);
            }
        }
        #endregion
    
        #region Raise Event Handlers

        private void RaiseCompareVisibilityChanged(bool isVisible)
        {
            CompareVisibilityChanged?.Invoke(isVisible);
        }

        private void RaiseQuickCompareVisibilityChanged(bool isVisible)
        {
            QuickCompareVisibilityChanged?.Invoke(isVisible);
        }
        #endregion
    }
}
