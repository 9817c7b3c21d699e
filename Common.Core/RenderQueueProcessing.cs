/*
 * Runs queued operations against one processing manager, giving render requests special handling.
 * Enqueue adds work under QueueLock, may abort the rendering in progress when a render operation
 * arrives, and signals OperationEnqueued after the lock is released. RunQueue loops forever on
 * that signal, and each pass drains the queue through ExecuteOperations, which copies and clears
 * the shared list under the lock and then runs the copies outside it, so new work can be enqueued
 * while operations execute.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Processing;

namespace Common.Core
{
    public class RenderQueueProcessing : QueueProcessing<IProcessingExtended>
    {
        internal event System.Action QueueStopped;

        public RenderQueueProcessing(IProcessingExtended processingManager) : base(processingManager)
        {
        }

        public override void Enqueue(Operation<IProcessingExtended> operation)
        {
            lock (QueueLock)
            {
                // A render operation triggers the abort only when the manager reports that
                // rendering can be aborted; any other operation just joins the queue.
                if (ProcessingManager.GetCanAbortRendering() && operation as Operations.RenderOperation != null)
                {
                    ProcessingManager.AbortProcessing();
                }

                Operations.Add(operation);
            }

            OperationEnqueued.Set();
        }

        public override void Enqueue(IEnumerable<Operation<IProcessingExtended>> operations)
        {
            lock (QueueLock)
            {
                // At most one abort is requested per batch, at the first render operation, even if
                // the batch holds several.
                var stopProcessing = ProcessingManager.GetCanAbortRendering();
                foreach (var o in operations)
                {
                    if(stopProcessing && o as Operations.RenderOperation != null)
                    {
                        ProcessingManager.AbortProcessing();
                        stopProcessing = false;
                    }

                    Operations.Add(o);
                }
            }

            OperationEnqueued.Set();
        }

        protected override void RunQueue()
        {
            while (true)
            {
                OperationEnqueued.Wait();
                // QueueStopped is raised, but the pass still resets the signal and executes
                // whatever is queued.
                if (CleanProcessing)
                {
                    QueueStopped?.Invoke();
                }

                OperationEnqueued.Reset();
                ExecuteOperations();
            }
        }

        protected override void ExecuteOperations()
        {
            var ops = new List<Operation<IProcessingExtended>>();
            var uniqueRenderOps = new Dictionary<RenderSetting, RenderOperation>();

            lock (QueueLock)
            {
                foreach (var o in Operations)
                {
                    var render = o as RenderOperation;
                    // Unless CleanProcessing is set, render operations sharing a RenderSetting
                    // collapse to the latest one at the latest position, e.g. queue [R1(a), X,
                    // R2(a)] runs as [X, R2(a)].
                    if (render != null && !CleanProcessing)
                    {
                        var key = render.RenderSetting;
                        if (!uniqueRenderOps.ContainsKey(key))
                        {
                            uniqueRenderOps.Add(key, render);
                        }
                        else
                        {
                            var val = uniqueRenderOps[key];
                            ops.Remove(val);
                            uniqueRenderOps[key] = render;
                        }
                    }
                                     
                    ops.Add(o);
                }

                Operations.Clear();
            }

            foreach (var op in ops)
            {
                ExecuteOperation(op);
            }
        }
    }
}
