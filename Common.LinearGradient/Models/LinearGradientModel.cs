/*
 * Runs a linear-gradient mask tool on one image document at a time. NavigateTo attaches to the
 * document's image storage and to the layout and history-step events, resets the gradient settings
 * and prepares a brush controller for the current layout; NavigateFrom saves pending work,
 * releases the brush and detaches. In between, callers set centre, angle and blend distance,
 * PreviewGradient opens a stroke and draws it, ApplyGradient redraws it as final, and SaveGradient
 * finishes it. Four flags carry state across these calls and decide whether the brush is
 * cancelled, finished or left alone. Incoming image updates are filtered against the visible
 * rectangle before listeners hear of them.
 */
using System;
using System.Windows;
using Prism.Events;
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Logics;
using CyraTo;

namespace Common.LinearGradient.Models
{
    /// <summary>
    /// Only the constructor creates state; most members other than the Update* setters and
    /// PreviewGradient read _imageDocument without a null check, so they expect a document attached
    /// by NavigateTo.
    /// </summary>
    class LinearGradientModel
    {
        #region _fields
        protected readonly IEventAggregator _eventAggregator;
        private IImageDocument _imageDocument;//current image document
        public event Action CurrentLayoutChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> PartImageCurrentChanged;
        public event Action<Size> ImageSizeChanged;
        public Action<double> ImageRotateAngleChanged;
        /// <summary>
        /// Processed rectangle of the last full image accepted by OnImageCurrentChanged; part
        /// updates for any other rectangle are dropped.
        /// </summary>
        private System.Drawing.Rectangle _currentImageRect;
        private LinearGradientSettingWrapper _gradientSettings;
        /// <summary>
        /// Set by InitBrush once a brush controller exists for a layout; CleanBrush does nothing
        /// while it is false.
        /// </summary>
        private bool _isInited;
        /// <summary>
        /// True from the first PreviewGradient until a save, cancel, clear or clean; ApplyGradient
        /// and SetSubtractMode redraw only while it is set.
        /// </summary>
        private bool _isStrokeStarted;
        /// <summary>
        /// Set only by SaveGradient; while it is false, CleanBrush cancels the brush instead of
        /// keeping its result.
        /// </summary>
        private bool _isApplied;
        /// <summary>
        /// Changed only through SetGradientChanged; SaveGradient does nothing while it is false and
        /// does not reset it.
        /// </summary>
        private bool _isGradientChanged;
        /// <summary>
        /// Last grid size seen, so ImageSizeChanged fires only when the size actually differs.
        /// </summary>
        private Size _imagesGridSize;
        /// <summary>
        /// Both tokens are kept so NavigateFrom can unsubscribe the exact handlers added in
        /// NavigateTo.
        /// </summary>
        private SubscriptionToken _layoutChangedSubcriptionToken;
        private SubscriptionToken _historyStepChangingSubcriptionToken;
        #endregion

        #region ctor, Navigation
        public LinearGradientModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _gradientSettings = new LinearGradientSettingWrapper();
        }

        public void NavigateTo(IImageDocument document)
        {
            // The toolbar states are published even when the document is null.
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(false);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);//view compare

            _imageDocument = document;
            // With no document, no handlers are attached and no brush is made, so _isInited stays
            // false and later cleanup skips the brush.
            if (_imageDocument == null)
            {
                return;
            }
            _imageDocument.ImageStorage.ImageState.ImageStateInfoChanged += OnImageStateInfoChanged;
            _imageDocument.ImageStorage.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _imageDocument.ImageStorage.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;

            // ThreadOption.UIThread makes Prism run these handlers on the UI thread.
            _layoutChangedSubcriptionToken = _eventAggregator.GetEvent<CurrentLayoutChanged>()
                .Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread);
            _historyStepChangingSubcriptionToken = _eventAggregator.GetEvent<CurrentStepChanging>()
                .Subscribe(OnCurrentHistoryStepChanging, ThreadOption.UIThread);

            // Each navigation starts from fresh gradient settings; only the subtract mode carries
            // over from the previous session.
            bool oldSubtract = _gradientSettings.DoSubtract;//keep old subtract
            _gradientSettings = new LinearGradientSettingWrapper();
            _gradientSettings.DoSubtract = oldSubtract;//restore subtract
            InitBrush();
        }

        public void NavigateFrom()
        {
            // Save and clean come before _imageDocument is set to null, since both read the
            // document's brush service.
            SaveGradient(true);
            CleanBrush();
            StopReceiveMask();

            if (_imageDocument == null)
            {
                return;
            }

            _imageDocument.ImageStorage.ImageState.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _imageDocument.ImageStorage.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _imageDocument.ImageStorage.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;
            _imageDocument = null;

            _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_layoutChangedSubcriptionToken);
            _eventAggregator.GetEvent<CurrentStepChanging>().Unsubscribe(_historyStepChangingSubcriptionToken);
        }
        #endregion

        #region Main behavior
        private void RaiseCurrentLayoutChanged()
        {
            CurrentLayoutChanged?.Invoke();
        }

        public void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            //if size is the same, do nothing
            if (imageStateInfo.ImagesGridSize == _imagesGridSize)
            {
                return;
            }
            // Storing the new size first means RaiseImageSizeChanged hands listeners the current
            // value.
            _imagesGridSize = imageStateInfo.ImagesGridSize;
            RaiseImageSizeChanged();
        }

        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            //deliver image
            if (imageVary == null)
            {
                return;
            }

            if (_imageDocument == null)
            {
                return;
            }

            // Only an update rendered for the currently visible rectangle is accepted; its
            // rectangle then becomes the reference that part updates must match.
            var currentDocumentVisibleRectRect = _imageDocument.ImageStorage.ImageState.GetVisibleImageRect();
            if (currentDocumentVisibleRectRect != imageVary.ProcessedRect)
            {
                return;
            }

            _currentImageRect = imageVary.ProcessedRect;
            RaiseImageCurrentChanged(imageVary);
        }

        //handle message about updated zoom part
        private void OnImageCurrentPartChanged(ImageVary imageVary)
        {
            if (imageVary == null)
            {
                return;
            }
            if (_imageDocument == null)
            {
                return;
            }
            var imageSize = _imageDocument.ImageStorage.ImageState.GetZoomImageSize();

            // The update rectangle is mapped through the document's orientation into zoom-image
            // coordinates and rejected if it leaves the image: with an 800x600 zoom image, Left
            // 700 and Width 150 end at 850, beyond 800, so the update is dropped.
            var visualUpdateRect = MiplFlipRotateHelper.GeVisualUpdateRect(imageVary.UpdateRect, imageSize, _imageDocument.ImageStorage.FlipRotateInfo.GetImageOrientation());
            if (imageSize.Width < visualUpdateRect.Left + visualUpdateRect.Width ||
                imageSize.Height < visualUpdateRect.Top + visualUpdateRect.Height || visualUpdateRect.Left < 0 ||
                visualUpdateRect.Top < 0)
            {
                return;
            }
            if (_currentImageRect != imageVary.ProcessedRect)
            {
                return;
            }
            PartImageCurrentChanged?.Invoke(imageVary);
        }

        private void RaiseImageCurrentChanged(ImageVary imageVary)
        {
            ImageCurrentChanged?.Invoke(imageVary);
        }

        private void InitBrush()
        {
            // A missing document or layout leaves the flags untouched, so no brush controller
            // exists to clean up.
            var currentLayout = _imageDocument?.LayersManager?.CurrentLayout;
            if (currentLayout == null)
            {
                return;
            }
            _isInited = true;
            _isApplied = false;
            _imageDocument?.BrushService?.CreateMiplBrushController(currentLayout);
        }
        public void ClearMask(uint layerID)
        {
            // An open stroke is finished before the mask is cleared, and both flags reset so the
            // next PreviewGradient starts a new brush.
            if (_isStrokeStarted)
            {
                _imageDocument.BrushService?.FinishBrush();
            }
            _imageDocument.MaskManager.ClearMask(layerID);
            _isApplied = false;
            _isStrokeStarted = false;
            UpdateLayerMask(layerID);
        }
        public void SetSubtractMode(bool isSubtract)
        {
            // Before any stroke starts, the setting is kept for the next stroke; an open stroke is
            // drawn again with it.
            _gradientSettings.DoSubtract = isSubtract;
            if (_isStrokeStarted)
            {
                // The open stroke is redrawn with false, the same argument ApplyGradient uses, and
                // the layer mask display is refreshed.
                _imageDocument.BrushService?.ApplyLinearGradient(_gradientSettings, false);
                UpdateLayerMask(_imageDocument.BrushService.IDLayer);
            }
        }
        public void StartReceiveMask()
        {
            _imageDocument.BrushService?.StartReceiveMask();
        }

        public void StopReceiveMask()
        {
            _imageDocument?.BrushService?.StopReceiveMask();
         
        }
        public void UpdateCenterPoint(Point centerPoint)
        {
            _gradientSettings.CenterPoint = centerPoint;
        }

        public void UpdateAngleRadians(double angleRadians)
        {
            _gradientSettings.RotationRadians = (float)angleRadians;
        }

        public void UpdateBlendDistance(double blendDistance)
        {
            _gradientSettings.BlendDistance = (float)blendDistance;
        }

        public void PreviewGradient()
        {
            if (_imageDocument == null)
            {
                return;
            }
            // Only the first preview of a stroke calls StartBrush; later previews draw into the
            // same stroke, passing true where ApplyGradient passes false.
            if(!_isStrokeStarted)
            {
                _isStrokeStarted = true;
                _imageDocument.BrushService?.StartBrush();
            }            
            _imageDocument.BrushService?.ApplyLinearGradient(_gradientSettings, true);

        }
        public void ApplyGradient()
        {
            // Without an open stroke, i.e. no PreviewGradient since the last save, cancel or
            // clear, nothing is drawn.
            if (_isStrokeStarted)
            {
                var brushService = _imageDocument.BrushService;
                if (brushService == null)
                {
                    return;
                }
                _imageDocument.BrushService.ApplyLinearGradient(_gradientSettings, false);
                UpdateLayerMask(_imageDocument.BrushService.IDLayer);
            }
        }
        public void CancelGradient()
        {
            var brushService = _imageDocument.BrushService;
            if (brushService == null)
            {
                return;
            }
            // The brush is cancelled even when no stroke is open; both flags reset and the mask
            // display is refreshed.
            _imageDocument.BrushService.CancelBrush();
            _isApplied = false;
            _isStrokeStarted = false;
            UpdateLayerMask(_imageDocument.BrushService.IDLayer);
        }
        public void SetGradientChanged(bool isGradientChanged)
        {
            _isGradientChanged = isGradientChanged;
        }
        public void SaveGradient(bool isSaveHistory = true)
        {
            // Nothing is finished unless a caller has flagged a change through SetGradientChanged.
            if (!_isGradientChanged)
            {
                return;
            }
            var brushService = _imageDocument?.BrushService;
            if (brushService == null)
            {
                return;
            }
            // The stroke is marked applied so a following CleanBrush keeps it rather than
            // cancelling; SaveLinearGradient runs only when isSaveHistory is true.
            _isApplied = true;
            _isStrokeStarted = false;
            _imageDocument.BrushService.FinishBrush();
            if (isSaveHistory)
            {
                _imageDocument.BrushService.SaveLinearGradient();
            }
        }

        private void CleanBrush()
        {
            if (!_isInited)
            {
                return;
            }
            // An unapplied brush is cancelled before its resources are freed.
            if (!_isApplied)
            {
                _imageDocument.BrushService?.CancelBrush();
            }
            _isInited = false;
            _isStrokeStarted = false;
            if (_imageDocument.BrushService != null)
            {
                // The mask is refreshed before FreeResources, while the brush service still
                // reports its layer.
                UpdateLayerMask(_imageDocument.BrushService.IDLayer);
                _imageDocument.BrushService.FreeResources();
            }
        }
        private void RaiseImageSizeChanged()
        {
            if (_imageDocument == null)
            {
                return;
            }
            ImageSizeChanged?.Invoke(_imagesGridSize);
        }
        
        private void OnCurrentLayoutChanged(ILayout layout)
        {
            // A layout switch saves with history, then rebuilds the brush for the new current
            // layout.
            SaveGradient(true);
            ReinitBrush();
            RaiseCurrentLayoutChanged();
        }
        private void OnCurrentHistoryStepChanging()
        {
            // A history-step change finishes the open stroke without calling SaveLinearGradient,
            // then rebuilds the brush.
            SaveGradient(false);
            ReinitBrush();
            RaiseCurrentLayoutChanged();
        }
        private void ReinitBrush()
        {
            // Cleaning first cancels or keeps the old brush according to _isApplied; InitBrush
            // then resets _isApplied for the new brush.
            CleanBrush();
            InitBrush();
        }

        private void UpdateLayerMask(uint layerID)
        {
            // Every mask edit in this class ends here so the layer's mask display matches the mask
            // manager.
            _imageDocument.LayersManager?.LayerMaskUpdate(layerID, false);
        }

        public void InvertMask(uint layerID)
        {
            _imageDocument.MaskManager.InvertMask(layerID);
            UpdateLayerMask(layerID);
        }

        public void FillMask(uint layerID)
        {
            _imageDocument.MaskManager.FillMask(layerID);
            UpdateLayerMask(layerID);
        }

        public void CopyMask(uint layerID)
        {
            // Copying leaves the mask unchanged, so no refresh follows.
            _imageDocument.MaskManager.CopyMask(layerID);
        }

        public void PasteMask(uint layerID)
        {
            _imageDocument.MaskManager.PasteMask(layerID);
            UpdateLayerMask(layerID);
        }
        #endregion

    }
}
