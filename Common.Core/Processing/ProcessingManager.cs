/*
 * Routes processing and render operations to four built-in Processing queues (Main, FitToScreen,
 * Zoom, Low) and to an optional clone-and-stamp processing. Init creates the four queues and wires
 * each one to the same render-started, render-finished and stopped callbacks.
 * EnterCloneAndStampMode wires an outside processing the same way and keeps it until
 * ExitCloneAndStampMode or Dispose disposes it. While that mode is on, Main, FitToScreen and Low
 * enqueues are dropped and Zoom traffic goes to the clone-and-stamp processing. StopProcessings
 * asks every queue to stop, and the all-stopped action fires once every present queue reports
 * stopped.
 */
using System;
using System.Collections.Generic;

using CyraTo;

using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Processing
{
    public class ProcessingManager : IProcessingManager, IDisposable
    {
        #region Fields

        /// <summary>
        /// Processing for adjustments in main image
        /// </summary>
        private IProcessing _processingMain;

        private IProcessing _processingFitToScreen;
        private IProcessing _processingZoom;
        private IProcessing _processingLow;
        private IProcessing _processingCloneAndStamp;

        /// <summary>
        /// Zoom renders are queued only while this is true. It starts false and is set through
        /// IsRenderZoom.
        /// </summary>
        private bool _isRenderZoom;
        /// <summary>
        /// Set by StopAddRenderOperations. It blocks the FitToScreen, Low and Zoom render adders,
        /// but not AddRenderOperationCloneAndStamp or AddRenderOperationCopyProcessing.
        /// </summary>
        private bool _isNoRender;
        /// <summary>
        /// Switches the routing of all Enqueue and render methods; see EnterCloneAndStampMode.
        /// </summary>
        private bool _isInCloneAndStampMode;

        /// <summary>
        /// Additional settings for adjustment
        /// </summary>
        private ProcessingSettings _processingSettings;

        private FlipRotateInfo _flipRotateInfo;

        private bool _disposed;

        /// <summary>
        /// Shared by every processing the manager creates or adopts, so all render events reach the
        /// same two handlers.
        /// </summary>
        private Action<IRenderSetting> _renderStarted;
        private Action<IRenderResult> _renderFinished;

        private IOpreationIdGenerator _idGenerator;

        /// <summary>
        /// Cleared after its first call in OnProcessingStopped, so it runs at most once per
        /// manager.
        /// </summary>
        private Action _allProcessingsStopped;

        /// <summary>
        /// Serializes OnProcessingStopped, which each processing calls through its
        /// ProcessingStopped callback, possibly at the same time.
        /// </summary>
        private readonly object _syncLock = new object();

        #endregion

        #region Constructors

        public ProcessingManager(Action<IRenderSetting> renderStarted,
                                 Action<IRenderResult> renderFinished,
                                 Action allProcessingsStoppedAction,
                                 ProcessingSettings processingSettings,
                                 FlipRotateInfo flipRotateInfo)
        {
            // Only processingSettings is checked; flipRotateInfo is passed on as given, even when
            // null.
            if (processingSettings == null)
            {
                throw new Exception("ProcessingSettings is null");
            }
            _processingSettings = processingSettings;
            _flipRotateInfo = flipRotateInfo;

            _renderStarted = renderStarted;
            _renderFinished = renderFinished;
            _allProcessingsStopped = allProcessingsStoppedAction;

            // Init runs last because it passes the stored settings, flip info and callbacks into
            // each new processing.
            Init();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The same operation instance goes into all three queues. In clone-and-stamp mode each of
        /// the three calls returns early, so nothing is queued.
        /// </summary>
        public void EnqueueOperationMainFitToScreenLow(ProcessingOperation operation)
        {
            EnqueueOperationMain(operation);
            EnqueueOperationFitToScreen(operation);
            EnqueueOperationLow(operation);
        }

        public void EnqueueOperationsMainFitToScreenLow(IEnumerable<ProcessingOperation> operations)
        {
            EnqueueOperationsMain(operations);
            EnqueueOperationsFitToScreen(operations);
            EnqueueOperationsLow(operations);
        }

        public void EnqueueOperationZoom(ProcessingOperation operation)
        {
            // In clone-and-stamp mode, Zoom work goes to the clone-and-stamp processing instead of
            // the zoom queue.
            if (_isInCloneAndStampMode)
            {
                EnqueueOperationCloneAndStamp(operation);
                return;
            }

            if (_processingZoom != null)
            {
                _processingZoom.EnqueueOperation(operation);
            }
        }

        public void EnqueueOperationsZoom(IEnumerable<ProcessingOperation> operations)
        {
            if (_isInCloneAndStampMode)
            {
                EnqueueOperationsCloneAndStamp(operations);
                return;
            }

            if (_processingZoom != null)
            {
                _processingZoom.EnqueueOperations(operations);
            }
        }

        public void EnqueueOperationMain(ProcessingOperation operation)
        {
            // Operations are dropped, not deferred: anything sent here during clone-and-stamp mode
            // is not replayed after exit.
            if (_isInCloneAndStampMode)
            {
                return;
            }

            if (_processingMain != null)
            {
                _processingMain.EnqueueOperation(operation);
            }
        }

        public void EnqueueOperationsMain(IEnumerable<ProcessingOperation> operations)
        {
            if (_isInCloneAndStampMode)
            {
                return;
            }

            if (_processingMain != null)
            {
                _processingMain.EnqueueOperations(operations);
            }
        }

        public void EnqueueOperationFitToScreen(ProcessingOperation operation)
        {
            if (_isInCloneAndStampMode)
            {
                return;
            }

            if (_processingFitToScreen != null)
            {
                _processingFitToScreen.EnqueueOperation(operation);
            }
        }

        public void EnqueueOperationsFitToScreen(IEnumerable<ProcessingOperation> operations)
        {
            if (_isInCloneAndStampMode)
            {
                return;
            }

            if (_processingFitToScreen != null)
            {
                _processingFitToScreen.EnqueueOperations(operations);
            }
        }

        public void EnqueueOperationLow(ProcessingOperation operation)
        {
            if (_isInCloneAndStampMode)
            {
                return;
            }

            if (_processingLow != null)
            {
                _processingLow.EnqueueOperation(operation);
            }
        }

        public void EnqueueOperationsLow(IEnumerable<ProcessingOperation> operations)
        {
            if (_isInCloneAndStampMode)
            {
                return;
            }

            if (_processingLow != null)
            {
                _processingLow.EnqueueOperations(operations);
            }
        }

        /// <summary>
        /// There is no mode check here; this enqueues whenever a clone-and-stamp processing is set.
        /// </summary>
        public void EnqueueOperationCloneAndStamp(ProcessingOperation operation)
        {
            if (_processingCloneAndStamp != null)
            {
                _processingCloneAndStamp.EnqueueOperation(operation);
            }
        }

        public void EnqueueOperationsCloneAndStamp(IEnumerable<ProcessingOperation> operations)
        {
            if (_processingCloneAndStamp != null)
            {
                _processingCloneAndStamp.EnqueueOperations(operations);
            }
        }
        public void IsRenderZoom(bool isRenderZoom)
        {
            _isRenderZoom = isRenderZoom;
        }

        /// <summary>
        /// The flag is set even when the argument is null. In that case Main, FitToScreen and Low
        /// enqueues are dropped and redirected Zoom work reaches no processing. Only
        /// ExitCloneAndStampMode and Dispose dispose the adopted processing.
        /// </summary>
        public void EnterCloneAndStampMode(IProcessing cloneAndStampProcessing)
        {
            _isInCloneAndStampMode = true;

            _processingCloneAndStamp = cloneAndStampProcessing;
            if (_processingCloneAndStamp != null)
            {
                _processingCloneAndStamp.RenderStarted = _renderStarted;
                _processingCloneAndStamp.RenderFinished = _renderFinished;
                // Hooking the stop callback lets this processing take part in the all-stopped
                // check.
                _processingCloneAndStamp.ProcessingStopped = OnProcessingStopped;
            }
        }

        public void ExitCloneAndStampMode()
        {
            // The adopted processing is disposed here, so callers must not keep using it after
            // exit.
            _isInCloneAndStampMode = false;

            if (_processingCloneAndStamp != null)
            {
                _processingCloneAndStamp.Dispose();
            }
            _processingCloneAndStamp = null;
        }

        /// <summary>
        /// Not affected by clone-and-stamp mode; this always targets the zoom processing.
        /// </summary>
        public void SetRenderMaskZoom(uint idLayout, bool isRenderMask)
        {
            if (_processingZoom != null)
            {
                _processingZoom.SetRenderMask(idLayout, isRenderMask);
            }
        }

        #endregion

        #region Private Methods

        private void Init()
        {
            // One generator serves every render operation built by GetRenderOperation.
            _idGenerator = new OpreationIdGenerator();

            _processingMain = new Processing(ProcessingTypeEnum.Main, _processingSettings, _flipRotateInfo);
            _processingMain.RenderStarted = _renderStarted;
            _processingMain.RenderFinished = _renderFinished;
            _processingMain.ProcessingStopped = OnProcessingStopped;

            _processingFitToScreen = new Processing(ProcessingTypeEnum.FitToScreen, _processingSettings, _flipRotateInfo);
            _processingFitToScreen.RenderStarted = _renderStarted;
            _processingFitToScreen.RenderFinished = _renderFinished;
            _processingFitToScreen.ProcessingStopped = OnProcessingStopped;

            _processingZoom = new Processing(ProcessingTypeEnum.Zoom, _processingSettings, _flipRotateInfo);
            _processingZoom.RenderStarted = _renderStarted;
            _processingZoom.RenderFinished = _renderFinished;
            _processingZoom.ProcessingStopped = OnProcessingStopped;

            _processingLow = new Processing(ProcessingTypeEnum.Low, _processingSettings, _flipRotateInfo);
            _processingLow.RenderStarted = _renderStarted;
            _processingLow.RenderFinished = _renderFinished;
            _processingLow.ProcessingStopped = OnProcessingStopped;

            // Both render flags start cleared: zoom rendering is off and the render adders are
            // enabled.
            _isRenderZoom = false;
            _isNoRender = false;
        }

        public void StopAddRenderOperations()
        {
            _isNoRender = true;
        }

        public void StartAddRenderOperations()
        {
            _isNoRender = false;
        }

        public void AddRenderOperationFitToScreen(RenderSetting renderSetting)
        {
            if (_isNoRender)
            {
                return;
            }

            RenderOperation operation = GetRenderOperation(renderSetting);
            if (_processingFitToScreen != null)
            {
                _processingFitToScreen.EnqueueOperation(operation);
            }
        }

        public void AddRenderOperationLow(RenderSetting renderSetting)
        {
            if (_isNoRender)
            {
                return;
            }

            RenderOperation operation = GetRenderOperation(renderSetting);
            if (_processingLow != null)
            {
                _processingLow.EnqueueOperation(operation);
            }
        }

        /// <summary>
        /// Three gates apply in order: the render adders are blocked, zoom rendering is off, then
        /// clone-and-stamp mode, which sends the render to AddRenderOperationCloneAndStamp.
        /// </summary>
        public void AddRenderOperationZoom(RenderSetting renderSetting)
        {
            if (_isNoRender)
            {
                return;
            }

            if (!_isRenderZoom)
            {
                return;
            }

            if (_isInCloneAndStampMode)
            {
                AddRenderOperationCloneAndStamp(renderSetting);
                return;
            }

            RenderOperation operation = GetRenderOperation(renderSetting);
            if (_processingZoom != null)
            {
                _processingZoom.EnqueueOperation(operation);
            }
        }

        /// <summary>
        /// Ignored outside clone-and-stamp mode, but not blocked by StopAddRenderOperations.
        /// </summary>
        public void AddRenderOperationCloneAndStamp(RenderSetting renderSetting)
        {
            if (!_isInCloneAndStampMode)
            {
                return;
            }

            RenderOperation operation = GetRenderOperation(renderSetting);
            if (_processingCloneAndStamp != null)
            {
                _processingCloneAndStamp.EnqueueOperation(operation);
            }
        }

        /// <summary>
        /// Enqueues into the given processing regardless of mode or the no-render flag. A null
        /// processing throws NullReferenceException.
        /// </summary>
        public void AddRenderOperationCopyProcessing(IProcessing processing, RenderSetting renderSetting)
        {
            processing.EnqueueOperation(GetRenderOperation(renderSetting));
        }

        /// <summary>
        /// Repeat calls return at once. Clearing the mode flag first means later Zoom calls no
        /// longer redirect. Nulling every field afterwards turns the null-guarded enqueue methods
        /// into no-ops.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _isInCloneAndStampMode = false;

            if (_processingCloneAndStamp != null)
            {
                _processingCloneAndStamp.Dispose();
            }

            if (_processingLow != null)
            {
                _processingLow.Dispose();
            }

            if (_processingZoom != null)
            {
                _processingZoom.Dispose();
            }

            if (_processingMain != null)
            {
                _processingMain.Dispose();
            }

            if (_processingFitToScreen != null)
            {
                _processingFitToScreen.Dispose();
            }

            _processingCloneAndStamp = null;
            _processingLow = null;
            _processingZoom = null;
            _processingMain = null;
            _processingFitToScreen = null;

            _disposed = true;
        }

        /// <summary>
        /// There is no null check, so after Dispose _processingMain is null and this call throws
        /// NullReferenceException.
        /// </summary>
        public void SetImageProcessorUpdateCallback(Action action)
        {
            _processingMain.SetMiplImageProcessorUpdateCallback(action);
        }

        #endregion

        /// <summary>
        /// Each processing reports back through OnProcessingStopped, which was hooked when it was
        /// created or adopted. Null processings are skipped.
        /// </summary>
        public void StopProcessings()
        {
            _processingCloneAndStamp?.StopProcessing();
            _processingFitToScreen?.StopProcessing();
            _processingLow?.StopProcessing();
            _processingMain?.StopProcessing();
            _processingZoom?.StopProcessing();
        }

        private void OnProcessingStopped()
        {
            lock (_syncLock)
            {
                // The check and the clearing of the action happen under the lock, so two
                // processings stopping together cannot both invoke it.
                if (CheckAllProcessingsAreStopped())
                {
                    _allProcessingsStopped?.Invoke();
                    _allProcessingsStopped = null;
                }
            }
        }

        private bool CheckAllProcessingsAreStopped()
        {
            // Each field is read once into a local, so the null test and the IsProcessingStopped
            // call use the same instance even if Dispose or ExitCloneAndStampMode clears the field
            // in between.
            IProcessing cloneAndStamp = _processingCloneAndStamp;
            IProcessing low = _processingLow;
            IProcessing fitToScreen = _processingFitToScreen;
            IProcessing main = _processingMain;
            IProcessing zoom = _processingZoom;

            // A missing processing counts as stopped. For example, outside clone-and-stamp mode
            // only the four built-in queues decide the result.
            if ((cloneAndStamp == null || cloneAndStamp.IsProcessingStopped) &&
                (low == null || low.IsProcessingStopped) &&
                (fitToScreen == null || fitToScreen.IsProcessingStopped) &&
                (main == null || main.IsProcessingStopped) &&
                (zoom == null || zoom.IsProcessingStopped))
            {
                return true;
            }

            return false;
        }

        private RenderOperation GetRenderOperation(RenderSetting renderSetting)
        {
            return new RenderOperation(_idGenerator, renderSetting);
        }

    }
}
