/*
 * Connects the color picker to the event system. Pixel positions and start/stop requests are
 * forwarded to a PickerUpdateModel built in the constructor. Each matrix of ColorData the model
 * reports through its callback is republished as a PreviewMatrixDataChanged event. Dispose only
 * drops this manager's references.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Events.PickerEvents;
using Prism.Events;
using System.Collections.Generic;
using System.Drawing;
using Common.Core.Events.DocumentEvents;
using CyraTo;
using System;
using Common.Core.DataModels;
using Common.Core.Models.Picker;

namespace Common.Core.Managers
{
    public class PickerManager : IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly PickerUpdateModel _pickerUpdateModel;

        private IProcessingManager _processingManager;
        private IImageStorage _storage;

        public PickerManager(IProcessingManager processingManager, IImageStorage storage, ProcessingSettings processingSettings)
        {
            // Only the settings are checked; a null processing manager or storage is passed on to
            // the model unchecked.
            if(processingSettings == null)
            {
                throw new Exception("ProcessingSettings is null");
            }

            _processingManager = processingManager;
            _storage = storage;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _pickerUpdateModel = new PickerUpdateModel(_processingManager, _storage, processingSettings);
            // Plain assignment, so this handler replaces any callback already set on the model.
            _pickerUpdateModel.PreviewMatrixDataChaged = OnPreviewMatrixDataChaged;
        }

        public void UpdatePickerPosition(Point pixelPosition)
        {
            _pickerUpdateModel?.GetPickerMatrix(pixelPosition);
        }

        public void StartUpdate()
        {
            _pickerUpdateModel?.StartUpdate();
        }

        public void StopUpdate()
        {
            _pickerUpdateModel?.StopUpdate();
        }

        public void Dispose()
        {
            // The picker model and its callback stay in place, so the model can still report
            // matrices after this call.
            _processingManager = null;
            _storage = null;
        }

        private void OnPreviewMatrixDataChaged(List<ColorData> matrix)
        {
            var events = _eventAggregator.GetEvent<Common.Infrastructure.Events.PickerEvents.PreviewMatrixDataChanged>();
            events.Publish(matrix);
        }
    }
}
