/*
 * Drives clone-and-stamp editing. Setup switches processing into clone-and-stamp mode using a copy
 * of the main processor, then creates the controller for one layer. Brush, point, stroke and
 * preview requests then become operations on the zoom queue. Setup blocks the calling thread
 * twice: first until the main queue has run CopyProcessing, then until the controller creation
 * callback fires. Operations marked for rendering add a clone-and-stamp render built from the
 * image state and _processingRenderType.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.CloneAndStamp;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using CyraTo;
using System;
using System.Threading;
using System.Windows;

namespace Common.Core.Managers
{
    public class CloneAndStampManager
    {
        private readonly Prism.Events.IEventAggregator _eventAggregator;
        private IProcessingManager _processingManager;
        private IImageStorage _imageStorage;
        private CloneAndStampSettingsHelper _cloneAndStampSettingsHelper;
        private ManualResetEventSlim _copyProcessingEvent;
        /// <summary>
        /// Set to FitToScreen by the constructor and passed to every render after setup; the first
        /// render in CreateMiplCloneAndStampController passes null instead.
        /// </summary>
        private ProcessingRenderEnum _processingRenderType;

        public uint IDLayer { get; private set; }

        public CloneAndStampManager(
            IProcessingManager processingManager,
            IImageStorage imageStorage)
            : base()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;
            _processingRenderType = ProcessingRenderEnum.FitToScreen;
            Init();
        }

        /// <summary>
        /// Returns only after clone-and-stamp mode has been entered and the controller creation
        /// callback has run, then queues the first render.
        /// </summary>
        public void CreateMiplCloneAndStampController(uint idLayer)
        {
            CreateProcessing();
            IDLayer = idLayer;

            // A local event for each call: the operation's callback sets it, and Wait blocks until
            // then.
            ManualResetEventSlim controllerCreation = new ManualResetEventSlim();
            Enqueue(new CreateCloneAndStampControllerOperation(idLayer, () => { controllerCreation.Set(); }), false);
            controllerCreation.Wait();

            RenderSetting settings = _cloneAndStampSettingsHelper.CreateRenderSetting(_imageStorage.ImageState, null);
            _processingManager.AddRenderOperationCloneAndStamp(settings);
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            Enqueue(new SetCloneAndStampBrushSettingOperation(brushSetting), false);
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            Enqueue(new SetCloneAndStampBrushModeOperation(brushMode), false);
        }

        #region Info from UI

        public void SetClonePoint(Point point)
        {
            Enqueue(new SetClonePointOperation(point), false);
        }

        public void SetStampPoint(Point point)
        {
            Enqueue(new SetStampPointOperation(point), false);
        }

        public void StartBrush()
        {
            Enqueue(new StartCloneAndStampBrushOperation(), false);
        }

        /// <summary>
        /// The action is handed to the finish operation, whose consumer takes a BitmapSource.
        /// </summary>
        public void FinishBrush(Action<System.Windows.Media.Imaging.BitmapSource> action)
        {
            Enqueue(new FinishCloneAndStampBrushOperation(action), false);
        }

        /// <summary>
        /// Cancel, stroke and preview operations request a render; setting, point, start and finish
        /// operations do not.
        /// </summary>
        public void CancelBrush()
        {
            Enqueue(new CancelCloneAndStampBrushOperation(), true);
        }

        public void Stroke(Point point)
        {
            Enqueue(new StrokeCloneAndStampOperation(point), true);
        }

        public void Preview(Point point)
        {
            Enqueue(new PreviewCloneAndStampOperation(point), true);
        }
        
        public void CancelPreview()
        {
            Enqueue(new CancelPreviewCloneAndStampOperation(), true);
        }
        #endregion

        private void Init()
        {
            _cloneAndStampSettingsHelper = new CloneAndStampSettingsHelper();
        }

        private void Enqueue(ProcessingOperation operation, bool isRender)
        {
            RaiseCloneAndStampOperationRequested(operation, isRender);
        }

        public void EnqueueCloneAndStampOperation(ProcessingOperation operation, bool isRender)
        {
            _processingManager.EnqueueOperationZoom(operation);
            
            if (!isRender)
                return;

            var renderSetting = _cloneAndStampSettingsHelper.CreateRenderSetting(_imageStorage.ImageState, _processingRenderType);
            _processingManager.AddRenderOperationCloneAndStamp(renderSetting);
        }

        private void RaiseCloneAndStampOperationRequested (ProcessingOperation operation, bool isRender)
        {
            EnqueueCloneAndStampOperation(operation, isRender);
        }

        /// <summary>
        /// A fresh event is created for each setup, and the caller blocks until CopyProcessing sets
        /// it from the main queue's PauseOperation.
        /// </summary>
        private void CreateProcessing()
        {
            _copyProcessingEvent = new ManualResetEventSlim();
            PauseOperation opCopyProcessing = new PauseOperation(CopyProcessing);
            _processingManager.EnqueueOperationMain(opCopyProcessing);
            _copyProcessingEvent.Wait();
        }

        private void CopyProcessing(IProcessingExtended processingMain)
        {
            // The new processing starts from a copy of the main processor and receives main's
            // FlipRotateInfo.
            ProcessingCloneAndStamp processingCloneAndStamp = new ProcessingCloneAndStamp(processingMain.CopyMiplImageProcessor(), processingMain.FlipRotateInfo);
            _processingManager.EnterCloneAndStampMode(processingCloneAndStamp);
            // Set only after EnterCloneAndStampMode returns, so CreateMiplCloneAndStampController
            // queues the controller only after the mode switch.
            _copyProcessingEvent.Set();
        }
    }
}
