/*
 * Drives a dodge/burn brush on the current image document by passing user actions to the
 * document's brush, mask, layer and filter services. The constructor subscribes once to
 * layer-filter changes, which record the layer and filter that the brush will paint on. NavigateTo
 * hooks image-change and aggregator events and builds the brush. NavigateFrom frees the brush,
 * saves it and removes those hooks. The brush exists only while _isInited is true: InitBrush sets
 * it and CleanBrush clears it, and resets, history-step changes and reinit events rebuild the
 * brush through that pair. Image-change notifications are filtered before being re-raised as this
 * model's own events.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Core.DataModels;
using Common.Core.DataModels.Filters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Logics;
using CyraTo;
using Prism.Events;

namespace Common.DodgeBurn.Models
{
    public class DodgeBurnModel
    {
        #region protected fields

        protected readonly IEventAggregator _eventAggregator;

        #endregion

        #region fields

        private IImageDocument _imageDocument;
        private Rectangle _currentImageRect;
        /// <summary>
        /// Kept here so that InitBrush can reapply the last settings to a newly created brush
        /// controller.
        /// </summary>
        private BrushSettingWrapper _brushSettings;
        /// <summary>
        /// True only between a successful InitBrush and the next CleanBrush, so that brush
        /// resources are freed and saved once per build.
        /// </summary>
        private bool _isInited;
        /// <summary>
        /// Remembered so a rebuilt brush gets the last mode back; it holds the enum's default value
        /// until SetBrushMode is called.
        /// </summary>
        private BrushModeEnum _brushMode;

        /// <summary>
        /// These tokens let NavigateFrom remove exactly the subscriptions that NavigateTo added.
        /// </summary>
        private SubscriptionToken _layoutChangedSubcriptionToken;
        private SubscriptionToken _reinitBrushSubcriptionToken;
        private SubscriptionToken _historyStepChangingSubcriptionToken;

        /// <summary>
        /// Set only by OnDodgeBurnLayerFilterChanged; InitBrush does nothing unless this filter is
        /// still listed among the current layer's dodge/burn filters.
        /// </summary>
        private IFilterDTO _filterDodgeBurn;
        private ILayer _currentLayer;
        #endregion

        #region events

        public event Action CurrentLayoutChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> PartImageCurrentChanged;

        #endregion

        #region .ctor

        public DodgeBurnModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _brushSettings = new BrushSettingWrapper();
            // This subscription is made once per instance and is not removed in NavigateFrom, so
            // the target layer and filter can be known before any navigation.
            Init();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Init document after navigation
        /// </summary>
        /// <param name="document">current image document</param>
        public void NavigateTo(IImageDocument document)
        {
            // The toolbar state is published before the null check, so it also applies when no
            // document is given.
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);

            _imageDocument = document;

            if (_imageDocument == null)
                return;

            // NavigateFrom detaches these handlers and the three subscriptions below, so each
            // NavigateTo needs a matching NavigateFrom before the next one.
            _imageDocument.ImageStorage.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _imageDocument.ImageStorage.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;

            // Each Subscribe call runs its handler on the UI thread, and false keeps only a weak
            // reference to the handler.
            _layoutChangedSubcriptionToken =
                _eventAggregator.GetEvent<Core.Events.DocumentEvents.CurrentLayoutChanged>()
                    .Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread, false);
            _reinitBrushSubcriptionToken =
                _eventAggregator.GetEvent<Core.Events.DocumentEvents.ReinitBrush>()
                    .Subscribe(OnReinitBrush, ThreadOption.UIThread, false);
            _historyStepChangingSubcriptionToken =
                _eventAggregator.GetEvent<Core.Events.HistoryEvents.CurrentStepChanging>()
                    .Subscribe(OnCurrentStepChanging, ThreadOption.UIThread, false);

            // Runs last because building the brush needs _imageDocument to be set.
            InitBrush();
        }

        /// <summary>
        /// Clean document after navigation
        /// </summary>
        public void NavigateFrom()
        {
            // Runs before the null check; CleanBrush returns at once when nothing is built and
            // uses null-conditional calls, so no document is required. True saves the brush before
            // it is dropped.
            CleanBrush(true);

            if (_imageDocument == null)
                return;

            _imageDocument.ImageStorage.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _imageDocument.ImageStorage.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;
            _imageDocument = null;

            _eventAggregator.GetEvent<Core.Events.DocumentEvents.CurrentLayoutChanged>()
                .Unsubscribe(_layoutChangedSubcriptionToken);
            _eventAggregator.GetEvent<Core.Events.DocumentEvents.ReinitBrush>()
                .Unsubscribe(_reinitBrushSubcriptionToken);
            _eventAggregator.GetEvent<Core.Events.HistoryEvents.CurrentStepChanging>()
                .Unsubscribe(_historyStepChangingSubcriptionToken);
        }

        private void Init()
        {
            _eventAggregator.GetEvent<Core.Events.DocumentEvents.DodgeBurnLayerFilterChanged>()
                .Subscribe(OnDodgeBurnLayerFilterChanged, ThreadOption.UIThread, false);
        }

        private void OnDodgeBurnLayerFilterChanged(DodgeBurnLayerFilterChangedParameters layerFilter)
        {
            _currentLayer = layerFilter.Layer;
            _filterDodgeBurn = layerFilter.Filter;
        }

        #endregion

        #region private methods

        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (imageVary == null)
                return;

            if (_imageDocument == null)
                return;

            // Updates computed for any rectangle other than the one now visible are ignored; the
            // accepted rectangle is stored so that partial updates can be matched to it.
            if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() != imageVary.ProcessedRect)
                return;

            _currentImageRect = imageVary.ProcessedRect;

            RaiseImageCurrentChanged(imageVary);
        }

        private void OnImageCurrentPartChanged(ImageVary imageVary)
        {
            if (imageVary == null)
                return;

            if (_imageDocument == null)
                return;

            // Despite its name, this variable holds the zoomed image size, which is used as the
            // bounds check below.
            var imageAngle = _imageDocument.ImageStorage.ImageState.GetZoomImageSize();
            // Maps the update rectangle into visual coordinates using the current flip/rotate
            // orientation.
            var newBrushRect = MiplFlipRotateHelper.GeVisualUpdateRect(imageVary.UpdateRect, imageAngle,
                _imageDocument.ImageStorage.FlipRotateInfo.GetImageOrientation());

            // Drops regions that fall outside the zoomed image; for example, with a size of
            // 800x600, Left 700 and Width 150 give 850 > 800, so the update is skipped.
            if (imageAngle.Width < newBrushRect.Left + newBrushRect.Width ||
                imageAngle.Height < newBrushRect.Top + newBrushRect.Height ||
                newBrushRect.Left < 0 || newBrushRect.Top < 0)
                return;

            // Forwards the update only if it belongs to the same processed rectangle as the last
            // accepted full update.
            if (_currentImageRect == imageVary.ProcessedRect)
                PartImageCurrentChanged?.Invoke(imageVary);
        }

        private void RaiseCurrentLayoutChanged()
        {
            CurrentLayoutChanged?.Invoke();
        }

        private void RaiseImageCurrentChanged(ImageVary imageVary)
        {
            ImageCurrentChanged?.Invoke(imageVary);
        }

        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            _brushSettings = brushSetting;
            // Stored before forwarding so that later rebuilds reuse these settings; this requires
            // a document to be set.
            _imageDocument.BrushService.SetBrushSetting(brushSetting);
        }

        private void InitBrush()
        {
            if (_imageDocument == null) return;

            // Check if the layer exists
            if (_imageDocument.LayersManager == null ||
                !_imageDocument.LayersManager.Layers.Any(l => l.ID == _currentLayer.ID))
                return;

            var dodgeBurnFilters = _imageDocument.LayersManager.GetFiltersDodgeBurn(_currentLayer);

            // The stored filter must still belong to this layer's dodge/burn filters; otherwise no
            // brush is built and _isInited stays false.
            if (dodgeBurnFilters == null || !dodgeBurnFilters.Contains(_filterDodgeBurn))
                return;

            // The filter is prepared on the layer before its dodge/burn layer is fetched below.
            _imageDocument.LayersService?.PrepareFilterDodgeBurn(_currentLayer.ID, _filterDodgeBurn.ID);

            var dodgeBurnLayer = _imageDocument.LayersManager?.GetFilterDodgeBurn(_filterDodgeBurn);
            if (dodgeBurnLayer == null) return;
            // The flag is set only once a filter layer exists, so that CleanBrush later frees the
            // controller created next.
            _isInited = true;
            _imageDocument.BrushService.CreateMiplBrushController(dodgeBurnLayer);

            // Reapplies the stored settings and mode so that a rebuilt brush keeps the user's
            // earlier choices.
            SetBrushSettings(_brushSettings);
            SetBrushMode(_brushMode);
        }

        private void OnCurrentStepChanging()
        {
            // Rebuilds the brush without calling SaveBrush when the history step changes.
            ReinitBrush(false);
        }

        #endregion

        #region commands methods

        /// <summary>
        /// Clear the brush Masks
        /// </summary>
        public void ClearMask()
        {
            // Each mask command acts on the layer ID that the brush service currently targets;
            // commands that change the mask then refresh the layer mask, and CopyMask skips the
            // refresh because it changes nothing.
            var idLayer = _imageDocument.BrushService.IDLayer;
            _imageDocument.MaskManager.ClearMask(idLayer);
            UpdateLayerMask(idLayer);
        }

        /// <summary>
        /// Invert the brush Masks
        /// </summary>
        public void InvertMask()
        {
            var idLayer = _imageDocument.BrushService.IDLayer;
            _imageDocument.MaskManager.InvertMask(idLayer);
            UpdateLayerMask(idLayer);
        }

        /// <summary>
        /// Fill the Mask (for use only when erase enable)
        /// </summary>
        public void FillMask()
        {
            var idLayer = _imageDocument.BrushService.IDLayer;
            _imageDocument.MaskManager.FillMask(idLayer);
            UpdateLayerMask(idLayer);
        }

        /// <summary>
        /// Copy the Mask to tranfer buffer
        /// </summary>
        public void CopyMask()
        {
            var idLayer = _imageDocument.BrushService.IDLayer;
            _imageDocument.MaskManager.CopyMask(idLayer);
        }

        /// <summary>
        /// Paste Mask from tranfer buffer
        /// </summary>
        public void PasteMask()
        {
            var idLayer = _imageDocument.BrushService.IDLayer;
            _imageDocument.MaskManager.PasteMask(idLayer);
            UpdateLayerMask(idLayer);
        }

        /// <summary>
        /// Set Brush Mode
        /// </summary>
        /// <param name="brushMode">The new brush Mode</param>
        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _brushMode = brushMode;
            _imageDocument.BrushService.SetBrushMode(brushMode);
        }

        /// <summary>
        /// Start Mask receiving for selected layer
        /// </summary>
        public void StartReceiveMask()
        {
            _imageDocument.BrushService.StartReceiveMask();
        }

        /// <summary>
        /// Stop Mask receiving for selected layer
        /// </summary>
        public void StopReceiveMask()
        {
            _imageDocument.BrushService.StopReceiveMask();
        }

        public void Reset()
        {
            // Frees and saves the brush first, then resets the filter, then rebuilds the brush
            // against the reset filter.
            CleanBrush();
            _imageDocument.FiltersService.ResetFilter(_filterDodgeBurn);
            InitBrush();
        }

        public void StartStroke()
        {
            // A stroke is StartStroke, any number of Stroke calls, then StopStroke.
            _imageDocument.BrushService.StartBrush();
        }

        public void StopStroke()
        {
            _imageDocument.BrushService.FinishBrush();
            // The layer mask is refreshed once the stroke is finished, rather than after each
            // point.
            UpdateLayerMask(_imageDocument.BrushService.IDLayer);
        }

        public void Stroke(System.Windows.Point point)
        {
            _imageDocument.BrushService.Stroke(point);
        }

        #endregion

        #region private methods

        private void CleanBrush(bool isSaveHistory = true)
        {
            // This guard makes repeated calls harmless: only the first call after a build frees
            // and saves the brush.
            if (!_isInited)
                return;

            _imageDocument?.BrushService?.FreeResources();

            if (isSaveHistory)
                _imageDocument?.BrushService?.SaveBrush();

            _isInited = false;
        }

        private void OnCurrentLayoutChanged(ILayout layout)
        {
            // Any layout change leaves this tool by navigating to the RetouchTools module.
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.RetouchTools);
        }

        private void OnReinitBrush(uint filterId)
        {
            // Only reinit requests for this model's own filter rebuild the brush, and those save
            // it first.
            if (filterId == _filterDodgeBurn.ID)
                ReinitBrush(true);
        }

        private void ReinitBrush(bool isSaveHistory)
        {
            CleanBrush(isSaveHistory);
            InitBrush();
        }

        private void UpdateLayerMask(uint layerID)
        {
            _imageDocument.LayersManager.LayerMaskUpdate(layerID, false);
        }

        #endregion
    }
}
