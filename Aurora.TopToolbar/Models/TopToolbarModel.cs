#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.ExportDialog.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Events.PopupEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Licensing.Models;
using Common.MVVM.Extensions;
using Prism.Events;

#endregion

namespace Aurora.TopToolbar.Models
{
    /// <summary>
    /// Connects the top toolbar's view model to the open image document and the app-wide event
    /// aggregator. The view model assigns the public Action fields to receive changes. Every Action
    /// may be left unassigned, because each one is invoked with ?.
    /// </summary>
    public class TopToolbarModel
    {
        protected readonly IEventAggregator _eventAggregator;

        private ExportDialogModel _exportDialogModel;

        private IImageDocument _document;

        private ICommonCommandMediatorContainer _mediatorContainer;

        // VM
        public Action PopupShareClosed;

        public Action ImageCompareTrigger;

        public Action ExportFinished;

        public Action<bool> EnableActions;

        public Action<bool> CompareIsStateChanged;

        public Action<bool> QuickCompareIsChanging;

        public Action<bool> IsImagesListEmptyChanged;

        public Action<double> ZoomScaleChanged;

        public Action<double> FitToScreenScaleChanged;

        public Action<ZoomModeEnum> ZoomModeChanged;

        public Action<IEnumerable<IHistoryStepInfo>> HistoryStepsListChanged;

        public Action<uint> HistoryCurrentStepChanged;

        public Action TrialChanged;

        public TopToolbarModel()
        {
            // This must be assigned before Init, because Init publishes and subscribes through it.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        /// <summary>
        /// This is read from LicenseChecker on every access and is not cached. TrialChanged tells
        /// the view model to read it again.
        /// </summary>
        public bool IsTrial => LicenseChecker.Instance.IsTrial;


        #region Методы

        public void OpenImage(IEnumerable<string> fileNameList)
        {
        }

        public void SetCropMode(bool? isCropModeOn)
        {
            // Both null and false leave crop mode and return to the image view.
            if (isCropModeOn.HasValue && isCropModeOn.Value)
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.CropView);
            }
            else
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.ImageView);
            }
        }

        /// <summary>
        /// Does nothing when no document is current. The same holds for every zoom and history
        /// command below.
        /// </summary>
        public void ZoomModeExecute(ZoomModeEnum zoomMode)
        {
            var currentDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            if (currentDocument == null)
            {
                return;
            }

            currentDocument.ImageStorage.ImageState.ZoomModeChange(zoomMode);
        }

        public void ImageCompareExecute(bool isVisible)
        {
            var currentDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            if (currentDocument == null)
            {
                return;
            }

            currentDocument.ImageStorage.ImageState.SetIsCompareVisible(isVisible);
            // The state is set before publishing, so listeners that read the document see the new
            // visibility.
            _eventAggregator.GetEvent<ImageCompareVisibilityChangedEvent>().Publish(isVisible);
        }

        public void ImageQuickCompareExecute(bool isVisible)
        {
            _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Publish(isVisible);
        }

        public void CropVisibility(bool isVisible)
        {
        }

        public void PresetsPanelVisibilityChange()
        {
            _mediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.Execute();
        }

        public void RightPanelVisibilityChange()
        {
            _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.Execute();
        }

        private void Init()
        {
            // This only has an effect if a current document already exists. Otherwise
            // ImageCompareExecute returns before publishing.
            ImageCompareExecute(true);

            // The panel and batch commands depend on this field. Calling them before Init has run
            // would throw.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            // Prism keeps these subscriptions by weak reference by default, so this model must
            // stay referenced elsewhere or the handlers stop firing. UIThread lets the Action
            // callbacks update bound properties.
            _eventAggregator.GetEvent<NewDocumentCreated>()
                            .Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);

            _eventAggregator.GetEvent<PopupEnableChangedEvent>()
                            .Subscribe(OnPopupEnableChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CurrentStepChanged>()
                            .Subscribe(OnHistoryCurrentStepChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<StepsChanged>()
                            .Subscribe(OnHistoryStepsChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ExportFinished>()
                            .Subscribe(OnExportFinished, ThreadOption.UIThread);

            _eventAggregator.GetEvent<TrialChanged>()
                            .Subscribe(OnTrialChanged, ThreadOption.UIThread);
        }
        #endregion




        #region EventAggregator Methods

        private void OnNewDocumentCreated(IImageDocument document)
        {
            if (document == null)
            {
                return;
            }

            // The handlers attach to every document passed here. _document keeps only the latest
            // one.
            document.ImageStorage.ImageState.ZoomModeChanged += OnZoomModeChanged;

            document.ImageStorage.ImageState.ScaleChanged += OnZoomScaleChanged;
            document.ImageStorage.ImageState.FitToScreenScaleChanged += OnFitToScreenScaleChanged;

            document.ImageStorage.ImageState.IsCompareVisibleChanged += OnIsCompareVisibleChanged;
            // ExportToPlugin uses this field. The zoom and history commands use the container's
            // current document instead.
            _document = document;
        }
        #endregion




        public void ExportCommandExecute()
        {
        }

        public void ShowPopup(bool isShow)
        {
            _eventAggregator.GetEvent<PopupShareExecuteEvent>().Publish(isShow);
        }

        public void Purchase()
        {
            _eventAggregator.GetEvent<ShowPurchase>().Publish();
        }

        public void ZoomIn()
        {
            var currentDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            if (currentDocument == null)
            {
                return;
            }

            currentDocument.ImageStorage.ImageState.ZoomScaleStepChange(true);
        }

        public void ZoomOut()
        {
            var currentDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            if (currentDocument == null)
            {
                return;
            }

            currentDocument.ImageStorage.ImageState.ZoomScaleStepChange(false);
        }

        public void FitToScreen()
        {
            var currentDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            currentDocument?.ImageStorage.ImageState.ZoomModeChange(ZoomModeEnum.FitToScreen);
        }

        /// <summary>
        /// Toggles the zoom mode. FitToScreen switches to Scale, and any other mode switches to
        /// FitToScreen.
        /// </summary>
        public void ChangeZoomMode()
        {
            var currentDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            if (currentDocument != null && currentDocument.ImageStorage.ImageState.ImageStateInfo.ZoomMode == ZoomModeEnum.FitToScreen)
            {
                if (currentDocument != null)
                {
                    currentDocument.ImageStorage.ImageState.ZoomModeChange(ZoomModeEnum.Scale);
                }
            }
            else
            {
                currentDocument?.ImageStorage.ImageState.ZoomModeChange(ZoomModeEnum.FitToScreen);
            }
        }

        /// <summary>
        /// Only switches to Scale mode. No scale value is passed from here.
        /// </summary>
        public void Zoom100()
        {
            var currentDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            currentDocument?.ImageStorage.ImageState.ZoomModeChange(ZoomModeEnum.Scale);
        }

        public void ZoomValueChange(double value)
        {
            var currentDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            if (currentDocument == null)
            {
                return;
            }

            currentDocument.ImageStorage.ImageState.ZoomScaleChange(value);
        }

        public void RedoInHistory()
        {
            var currentDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            if (currentDocument == null)
            {
                return;
            }

            currentDocument.History.Redo();
        }

        public void UndoInHistory()
        {
            var currentDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            if (currentDocument == null)
            {
                return;
            }

            currentDocument.History.Undo();
        }

        /// <summary>
        /// The id is a history step id as delivered through HistoryStepsListChanged and
        /// HistoryCurrentStepChanged.
        /// </summary>
        public void HistoryStepChange(uint id)
        {
            var currentDocument = AuroraImageDocumentContainer.Instance.CurrentImageDocument;

            if (currentDocument == null)
            {
                return;
            }

            currentDocument.History.ToStep(id);
        }

        /// <summary>
        /// Exports the last created document, which may differ from the current one. Returns
        /// without exporting if no document has been created yet.
        /// </summary>
        public async Task ExportToPlugin()
        {
            if (_document == null)
            {
                return;
            }

            // A new dialog model is made on each call and replaces the previous one.
            _exportDialogModel = new ExportDialogModel(_document);

            await _exportDialogModel.ExportImagePlugin();
        }

        public void ShowBatch()
        {
            _mediatorContainer.BatchCommands.ShowBatch.Execute();
        }

        public bool CanShowBatch()
        {
            return _mediatorContainer.BatchCommands.ShowBatch.CanExecute();
        }



        #region EventAggregator Methods

        private void OnHistoryCurrentStepChanged(uint historyCurrentID)
        {
            RaiseHistoryCurrentStepChanged(historyCurrentID);
        }

        private void OnHistoryStepsChanged(IEnumerable<IHistoryStepInfo> listHistorySteps)
        {
            RaiseHistoryStepsListChanged(listHistorySteps);
        }

        private void OnExportFinished()
        {
            RaiseExportFinished();
        }

        private void OnTrialChanged()
        {
            RaiseTrialChanged();
        }

        private void OnIsCompareVisibleChanged(bool isVisible)
        {
            RaiseCompareStateChange(isVisible);
        }

        private void OnZoomScaleChanged(double value)
        {
            ZoomScaleChanged?.Invoke(value);
        }

        private void OnFitToScreenScaleChanged(double value)
        {
            FitToScreenScaleChanged?.Invoke(value);
        }

        private void OnZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomModeChanged?.Invoke(zoomMode);
        }

        private void OnImageCompareVisibilityTriggerEvent(bool isTrigger)
        {
            ImageCompareTrigger?.Invoke();
        }

        private void OnImageQuickCompareVisibilityChangingEvent(bool isVisible)
        {
            QuickCompareIsChanging?.Invoke(isVisible);
        }

        /// <summary>
        /// A null control from this event means the popup was closed. Only then is PopupShareClosed
        /// raised.
        /// </summary>
        private void OnPopupEnableChangedEvent(System.Windows.Controls.UserControl control)
        {
            if (control == null)
            {
                RaisePopupShareClosed();
            }
        }
        #endregion




        private void RaiseCompareStateChange(bool isCompare)
        {
            CompareIsStateChanged?.Invoke(isCompare);
        }

        private void RaisePopupShareClosed()
        {
            PopupShareClosed?.Invoke();
        }

        private void RaiseHistoryCurrentStepChanged(uint id)
        {
            HistoryCurrentStepChanged?.Invoke(id);
        }

        private void RaiseHistoryStepsListChanged(IEnumerable<IHistoryStepInfo> list)
        {
            HistoryStepsListChanged?.Invoke(list);
        }

        private void RaiseExportFinished()
        {
            ExportFinished?.Invoke();
        }

        private void RaiseTrialChanged()
        {
            TrialChanged?.Invoke();
        }
    }
}
