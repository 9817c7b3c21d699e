/*
 * Exports the current image, either as one image or together with a list of layers, using a
 * separate processing copy. Each ExportImage overload stores its inputs in fields, queues a
 * PauseOperation on the main queue and blocks on _resetRenderImage. On the main queue, the
 * callback builds a DoPLA processing from a copy of the main processor, adds the export sharpening
 * filter for the given layer and queues the export operation. Its completion callback clears
 * state, disposes the copy and releases the waiting caller.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Export;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using CyraTo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace Common.Core.Managers
{
    public class ExportManager
    {
        private readonly Prism.Events.IEventAggregator _eventAggregator;

        private IProcessingManager _processingManager;
        private IImageStorage _imageStorage;
        private ManualResetEventSlim _resetRenderImage;
        private IProcessing _copyProcessing;
        private ProcessingSettings _processingSettings;
        private ExportSettingsHelper _exportSettingsHelper;
        private Size _resultSize;
        private ILayer _layer;
        private IFilterDTO _sharpeningFilterOnExport;
        private ExportExtraFilterModel _exportExtraFilterModel;
        private MiplExportParameters _parameters;
        private List<ILayer> _layers;
        /// <summary>
        /// Name given to the extra filter model when the export sharpening filter is created from
        /// effectsForSharpen.
        /// </summary>
        private const string SHARPENING = "MicroSharpnessAdjustmentLayer";

        public ExportManager(
            IProcessingManager processingManager,
            IImageStorage imageStorage,
            ProcessingSettings processingSettings,
            INumberGeneratorService numberGenerator)
        {
            if (processingSettings == null)
                throw new Exception("ProcessingSettings is null");

            _processingSettings = processingSettings;

            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;
            _exportExtraFilterModel = new ExportExtraFilterModel(numberGenerator);

            Init();
        }

        /// <summary>
        /// Blocks the caller until ExportProsessingFinished runs. The inputs reach ExportProcessing
        /// on the main queue through these fields, not as arguments.
        /// </summary>
        public void ExportImage(MiplExportParameters parameters, Size size, ILayer layer, List<KeyValuePair<string,double>> effectsForSharpen)
        {
            _resultSize = size;

            _sharpeningFilterOnExport = _exportExtraFilterModel.CreateFilter(SHARPENING, effectsForSharpen);

            _layer = layer;
            _parameters = parameters;
            // Reset before queueing, so the Wait below ends on this export's finish rather than an
            // earlier one.
            _resetRenderImage.Reset();
            PauseOperation opExportImage = new PauseOperation(ExportProcessing);
            _processingManager.EnqueueOperationMain(opExportImage);
            _resetRenderImage.Wait();
        }

        /// <summary>
        /// Same flow as the single-image overload; the layer list is also stored for
        /// ExportLayeredProcessing.
        /// </summary>
        public void ExportImage(MiplExportParameters parameters, Size size, List<ILayer> layers, ILayer layer, List<KeyValuePair<string, double>> effectsForSharpen)
        {
            _resultSize = size;

            _sharpeningFilterOnExport = _exportExtraFilterModel.CreateFilter(SHARPENING, effectsForSharpen);

            _layer = layer;
            _layers = layers;
            _parameters = parameters;
            _resetRenderImage.Reset();
            PauseOperation opExportImage = new PauseOperation(ExportLayeredProcessing);
            _processingManager.EnqueueOperationMain(opExportImage);
            _resetRenderImage.Wait();
        }

        private void Init()
        {
            _resetRenderImage = new ManualResetEventSlim();

            _exportSettingsHelper = new ExportSettingsHelper();
        }

        private void CleanCopyProcessing()
        {
            if (_copyProcessing != null)
            {
                _copyProcessing.Dispose();
            }
            _copyProcessing = null;
        }

        private void ExportLayeredProcessing(IProcessingExtended processingMain)
        {
            Processing.Processing processing =
                new Processing.Processing(processingMain.CopyMiplImageProcessor(), ProcessingTypeEnum.DoPLA, _processingSettings, processingMain.FlipRotateInfo);
            _copyProcessing = processing;

            // The layer must not be null, because its ID is read here. The filter is attached to
            // the copy, not to the main processing.
            _exportExtraFilterModel.AddFilterToProcessing(_copyProcessing, _layer, _sharpeningFilterOnExport, _layer.ID);

            processing.EnqueueOperation(new ExportLayeredImageOperation(_parameters,
                _exportSettingsHelper.CreateRenderSettingForExport(_imageStorage, _resultSize).ImageProcessorSettings,
                _layers, ExportProsessingFinished));
        }

        private void ExportProcessing(IProcessingExtended processingMain)
        {
            Processing.Processing processing =
                new Processing.Processing(processingMain.CopyMiplImageProcessor(), ProcessingTypeEnum.DoPLA, _processingSettings, processingMain.FlipRotateInfo);
            _copyProcessing = processing;

            _exportExtraFilterModel.AddFilterToProcessing(_copyProcessing, _layer, _sharpeningFilterOnExport, _layer.ID);

            // The export render setting is used only for its ImageProcessorSettings at
            // _resultSize; ExportProsessingFinished is the callback that ends the caller's wait.
            processing.EnqueueOperation(new ExportImageOperation(_parameters,
                _exportSettingsHelper.CreateRenderSettingForExport(_imageStorage, _resultSize).ImageProcessorSettings,
                ExportProsessingFinished));
        }

        /// <summary>
        /// Clears the stored inputs and disposes the copy before setting the event, so the caller
        /// resumes only after cleanup.
        /// </summary>
        private void ExportProsessingFinished()
        {
            _parameters = null;
            _layer = null;

            CleanCopyProcessing();
            _resetRenderImage.Set();
        }
    }
}
