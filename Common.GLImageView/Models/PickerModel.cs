/*
 * Connects the view's color picker to the current document. Pointer positions in UI pixels are
 * converted to image pixels by the document's image state. They then either move the picker
 * service's position or drive the filter service to set temperature and tint on the filter last
 * announced through the aggregator. Preview matrix data arrives on the UI thread from the
 * aggregator and is passed to the view unchanged. SetDocument caches the document's services and
 * ResetDocument clears them, after which the position and pixel methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Services;
using Common.Infrastructure.Events.PickerEvents;
using Common.Infrastructure.Logics;
using CyraTo;
using Prism.Events;

namespace Common.GLImageView.Models
{
    public class PickerModel
    {
        #region Private Fields

        private readonly IEventAggregator _eventAggregator;
        private IImageDocument _document;
        private PickerService _pickerService;
        private FiltersService _filterService;
        private IImageState _imageState;
        /// <summary>
        /// The last filter published through PickerFilterChanged. It is null until the first such
        /// event and is kept across SetDocument and ResetDocument.
        /// </summary>
        private IFilterDTO _filter;

        #endregion

        

        #region Public Events

        public Action<List<ColorData>> PreviewMatrixDataChaged;

        #endregion Public Events


        #region Public Constructors

        public PickerModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion

        #region Public Methods

        public void UpdatePickerPosition(Point uiPixelPosition)
        {
            if (_imageState == null || _pickerService == null)
                return;

            // The image state maps the WPF UI position to an integer System.Drawing.Point in image
            // pixels.
            System.Drawing.Point point = _imageState.GetImagePointInPixel(uiPixelPosition);
            _pickerService.UpdatePickerPosition(point);
        } 

        public void SelectPixel(Point uiPixelPosition)
        {
            if (_imageState == null || _pickerService == null)
                return;
            System.Drawing.Point point = _imageState.GetImagePointInPixel(uiPixelPosition);
            _filterService.SetTemperatureTintFromPixel(_filter, point);
        }

        /// <summary>
        /// Overload for callers that already hold a pixel color: no position conversion is done,
        /// but it still requires a document to be set.
        /// </summary>
        public void SelectPixel(PixelRGBFloat pixel)
        {
            if ( _imageState == null || _pickerService == null )
                return;
            _filterService.SetTemperatureTintFromPixel(_filter, pixel);
        }

        /// <summary>
        /// Precondition: SetDocument must have been called, since this method and StopUpdate have
        /// no null guard, unlike the methods above.
        /// </summary>
        public void StartUpdate()
        {
            _pickerService.StartUpdate();
        }

        public void StopUpdate()
        {
            _pickerService.StopUpdate();
        }

        #endregion

        #region Private Methods

        private void Init()
        {
            // Both subscriptions last as long as the instance, independent of which document is
            // set.
            _eventAggregator.GetEvent<PreviewMatrixDataChanged>().Subscribe(OnPreviewMatrixDataChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<PickerFilterChanged>().Subscribe(OnPickerFilterChanged, ThreadOption.UIThread);
        }

        #endregion

        #region Event Handlers

        private void OnPreviewMatrixDataChanged(List<ColorData> matrix)
        {
            RaisePreviewMatrixDataChaged(matrix);
        }
        #endregion

        #region Raise Event Handlers

        private void RaisePreviewMatrixDataChaged(List<ColorData> matrix)
        {
            PreviewMatrixDataChaged?.Invoke(matrix);
        }

        private void OnPickerFilterChanged(IFilterDTO filter)
        { 
            _filter = filter;
        }

        #endregion
        #region Public Methods
        public void SetDocument(IImageDocument document)
        {
            // A null argument is ignored and the current document is kept; ResetDocument is the
            // way to drop it.
            if (document == null)
            {
                return;
            }
            _document = document;
            _pickerService = _document.PickerService;
            _filterService = _document.FiltersService;
            _imageState = _document.ImageStorage.ImageState;
        }

        public void ResetDocument()
        {
            _pickerService = null;
            _filterService = null;
            _imageState = null;
            _document = null;
        }
        #endregion
    }
}
