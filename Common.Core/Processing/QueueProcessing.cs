/*
 * Runs queued operations in batches on a dedicated long-running task, passing each one the shared
 * processing manager. Enqueue adds under a lock and sets an event. The consumer loop waits on that
 * event, resets it, then takes and clears the whole list under the same lock and runs the batch
 * outside it. StopProcessing sets a flag and wakes the loop so it exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Processing
{
    /// <summary>
    /// Used for Model processing with possibility to wait until previous process is finished
    /// </summary>
    public class QueueProcessing<T>
    {
        #region Constructors

        public QueueProcessing(T processingManager)
        {
            this.ProcessingManager = processingManager;
            Init();
        }

        #endregion

        #region Public Methods

        public void StopProcessing()
        {
            // The event must be set too, or a loop blocked in Wait would never see the flag.
            // Operations still in the list are left unrun.
            CleanProcessing = true;
            OperationEnqueued.Set();
        }

        public virtual void Enqueue(Operation<T> operation)
        {
            lock (QueueLock)
            {
                Operations.Add(operation);
            }
            OperationEnqueued.Set();
        }

        public virtual void Enqueue(IEnumerable<Operation<T>> operations)
        {
            lock (QueueLock)
            {
                foreach (Operation<T> op in operations)
                {
                    Operations.Add(op);
                }
            }
            OperationEnqueued.Set();
        }

        #endregion

        #region Protected Methods

        protected T ProcessingManager { get; }
        protected List<Operation<T>> Operations { get; private set; }

        protected ManualResetEventSlim OperationEnqueued { get; private set; }
        protected object QueueLock { get; private set; }
        protected bool CleanProcessing { get; private set; }

        #endregion

        #region Private Methods

        private void Init()
        {
            QueueLock = new object();
            CleanProcessing = false;

            Operations = new List<Operation<T>>();
            OperationEnqueued = new ManualResetEventSlim();
            // The consumer task starts here, during construction, and loops until StopProcessing
            // is called.
            Task.Factory.StartNew(() => RunQueue(), TaskCreationOptions.LongRunning);
        }

        protected virtual void RunQueue()
        {
            while (true)
            {
                OperationEnqueued.Wait();
                // The flag is checked right after waking, so a stop wins over any pending
                // operations.
                if (CleanProcessing)
                {
                    break;
                }
                // The event is reset before the batch is taken. An Enqueue that lands during
                // ExecuteOperations sets it again and triggers another pass instead of being
                // missed.
                OperationEnqueued.Reset();
                ExecuteOperations();
            }
        }

        protected virtual void ExecuteOperations()
        {
            List<Operation<T>> operations;
            lock (QueueLock)
            {
                // Copying and clearing under the lock lets producers keep enqueuing while the
                // batch runs unlocked. Operations added meanwhile run in the next pass.
                operations = Operations.ToList();
                Operations.Clear();
            }

            foreach (Operation<T> operation in operations)
            {
                ExecuteOperation(operation);
            }
        }

        /// <summary>
        /// An operation that throws is logged and skipped, so the consumer keeps running the
        /// operations after it.
        /// </summary>
        protected void ExecuteOperation(Operation<T> operation)
        {
            try
            {
                operation.Execute(ProcessingManager);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        #endregion
    }
}
