/*
 * Turns brush and mask requests into processing operations for the zoom queue, and once strokes
 * pause it passes the result on to the other queues. Public methods build an operation and hand it
 * to Enqueue. Between BeginUpdate and EndUpdate, Enqueue stores it in the batch queue; otherwise
 * it goes straight to EnqueueBrushOperation. Operations that request rendering add a zoom render
 * and restart a debounce timer. When the timer expires, a PauseOperation on the zoom queue copies
 * that processor into the fit-to-screen, main and low queues and renders fit-to-screen.
 */
using Common.Core.Controllers;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.Brush;
using Common.Core.Operations.Mask;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using CyraTo;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace Common.Core.Managers
{
    public class BrushManager
    {
        private readonly Prism.Events.IEventAggregator _eventAggregator;

        private IProcessingManager _processingManager;

        /// <summary>
        /// Only created by BeginUpdate; EndUpdate hands this same queue over, so everything issued
        /// in between reaches the zoom queue in one call followed by a single render.
        /// </summary>
        private Queue<ProcessingOperation> _batchUpdateQueue;
        private IImageStorage _imageStorage;
        private bool _isBatchUpdateMode;

        private BrushSettingsHelper _brushSettingsHelper;

        private bool _isShowMask;

        /// <summary>
        /// Null while no debounce is pending; RaiseRenderFitToScreen creates the timer only when
        /// this is null, so repeated requests share one timer.
        /// </summary>
        private DispatcherTimer _timer;
        private int _countTick;
        /// <summary>
        /// The timer ticks every 200 ms and stops once _countTick exceeds this value, which happens
        /// on the third tick after the last reset.
        /// </summary>
        private const int MaxTick = 2;

        /// <summary>
        /// Set by CreateMiplBrushController and read by the mask methods to choose the layer whose
        /// mask is shown.
        /// </summary>
        public uint IDLayer { get; private set; }

        public BrushManager(
            IProcessingManager processingManager,
            IImageStorage imageStorage)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;
            Init();
        }

        public void BeginUpdate()
        {
            _batchUpdateQueue = new Queue<ProcessingOperation>();
            _isBatchUpdateMode = true;
        }

        public void EndUpdate()
        {
            _isBatchUpdateMode = false;

            // Batched operations are always followed by a render, whatever isRender each was
            // enqueued with.
            RaiseLayerBatchOperationRequested(_batchUpdateQueue);
        }

        /// <summary>
        /// The layer is recorded before the creation operation is queued, so later mask calls
        /// target it.
        /// </summary>
        public void CreateMiplBrushController(uint idLayer)
        {
            IDLayer = idLayer;
            Enqueue(new CreateBrushControllerOperation(idLayer), false);
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            Enqueue(new SetBrushSettingOperation(brushSetting), false);
        }

        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            Enqueue(new SetMaskSettingOperation(maskSetting), true);
        }

        public void ForceDensityFeatherApplying()
        {
            Enqueue(new ForceDensityFeatherApplyingOperation(), true);
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            Enqueue(new SetBrushModeOperation(brushMode), false);
        }

        #region Info from UI

        public void StartBrush()
        {
            Enqueue(new StartBrushOperation(), false);
        }

        public void FinishBrush()
        {
            Enqueue(new FinishBrushOperation(), false);
        }

        public void CancelBrush()
        {
            Enqueue(new CancelBrushOperation(), true);
        }

        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
            Enqueue(new ApplyLinearGradientOperation(setting, isPreview), true);
        }

        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
            Enqueue(new ApplyRadialGradientOperation(setting, isPreview), true);
        }

        public void Stroke(Point point)
        {
            Enqueue(new StrokeOperation(point), true);
        }
        #endregion

        public void StartReceiveMask()
        {
            _isShowMask = true;
            // Mask rendering in the zoom view is switched on for IDLayer; the render below passes
            // false as its second argument, while stroke renders pass true.
            _processingManager.SetRenderMaskZoom(IDLayer, true);
            StartReceiveMaskForLowProcessing();
            RenderSetting renderSetting = _brushSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, false);
            _processingManager.AddRenderOperationZoom(renderSetting);
        }

        public void StopReceiveMask()
        {
            _isShowMask = false;
            // 0 is passed in place of IDLayer, both here and in the low-queue request.
            _processingManager.SetRenderMaskZoom(0, false);
            StopReceiveMaskForLowProcessing();
        }

        public void FreeResources()
        {
            Enqueue(new ResetBrushOperation(), false);
        }

        public void SetBrushImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            Enqueue(new SetBrushImageOrientationOperation(flipRotateInfo.GetImageOrientation()), false);
        }

        private void Init()
        {
            _isShowMask = false;
            _brushSettingsHelper = new BrushSettingsHelper();
        }

        /// <summary>
        /// In batch mode the isRender flag is dropped. Otherwise it decides whether a zoom render
        /// and the fit-to-screen debounce follow the operation.
        /// </summary>
        private void Enqueue(ProcessingOperation operation, bool isRender)
        {
            if (_isBatchUpdateMode)
            {
                _batchUpdateQueue.Enqueue(operation);
            }
            else
            {
                RaiseLayerOperationRequested(operation, isRender);
            }
        }

        public void EnqueueBrushOperation(ProcessingOperation operation, bool isRender)
        {
            // The operation is queued before its render is added to the zoom queue.
            _processingManager.EnqueueOperationZoom(operation);

            if (!isRender)
                return;

            RenderSetting setting = _brushSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, true);
            _processingManager.AddRenderOperationZoom(setting);

            RaiseRenderFitToScreen();
        }

        public void BatchBrushOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            _processingManager.EnqueueOperationsZoom(operations);

            RenderSetting setting = _brushSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, true);
            _processingManager.AddRenderOperationZoom(setting);

            RaiseRenderFitToScreen();
        }

        private void RaiseLayerOperationRequested(ProcessingOperation operation, bool isRender)
        {
            EnqueueBrushOperation(operation, isRender);
        }

        private void RaiseLayerBatchOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            BatchBrushOperationRequested(operations);
        }

        private void RaiseRenderFitToScreen()
        {
            // Resetting the count postpones propagation. The timer keeps its own 200 ms rhythm, so
            // the copy runs on the third tick after the last request, about 400 to 600 ms later
            // depending on where in the interval the reset fell. Strokes every 100 ms keep it from
            // firing at all.
            _countTick = 0;
            if (_timer == null)
                StartTimer();
        }

        private void StartTimer()
        {
            // DispatcherTimer ticks on the dispatcher of the thread that creates it; Background
            // priority places the tick after higher-priority UI work there.
            _timer = new DispatcherTimer(DispatcherPriority.Background);
            _timer.Interval = TimeSpan.FromMilliseconds(200);
            _timer.Tick += (sender, args) =>
            {
                _countTick++;

                if (_countTick > MaxTick)
                {
                    _timer.Stop();
                    // The field is cleared before the copy is queued, so the next request starts a
                    // fresh timer.
                    _timer = null;
                    CopyProcessorFromZoomToFitToScreen();
                }
            };
            _timer.Start();
        }

        private void StartReceiveMaskForLowProcessing()
        {
            _processingManager.EnqueueOperationLow(new ShowMaskLayerInResultOperation(IDLayer));
        }

        private void StopReceiveMaskForLowProcessing()
        {
            _processingManager.EnqueueOperationLow(new ShowMaskLayerInResultOperation(0));
        }

        private void CopyProcessorFromZoomToFitToScreen()
        {
            // Wrapping the copy in a PauseOperation on the zoom queue places it after the
            // operations already queued there.
            var op = new PauseOperation(CopyProcessorAndRender);
            _processingManager.EnqueueOperationZoom(op);
        }

        private void CopyProcessorAndRender(IProcessingExtended processingZoom)
        {
            // Each of the three queues gets the result of its own CopyMiplImageProcessor call
            // rather than sharing one returned object.
            var op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationFitToScreen(op);

            op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationMain(op);

            op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationLow(op);

            // The show-mask request is sent again after the low queue's processor has been
            // replaced, but only while a mask is shown.
            if (_isShowMask)
            {
                StartReceiveMaskForLowProcessing();
            }

            var renderSetting = _brushSettingsHelper.CreateRenderSettingForBrushFitToScreen(_imageStorage.ImageState);
            _processingManager.AddRenderOperationFitToScreen(renderSetting);
        }
    }
}
