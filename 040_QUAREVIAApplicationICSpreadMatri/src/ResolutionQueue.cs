/*
 * Holds contracts waiting to be resolved and hands them out one per tick of a Windows Forms timer
 * by raising ResolveContract with the contract key and its data. Enqueue adds a key to both a FIFO
 * queue and a key-to-data dictionary and starts the timer when the queue was empty. TryCancel
 * removes only the dictionary entry, so the tick discards such keys without raising the event. The
 * timer stops once the queue drains. Each handler run is timed and folded into a running average,
 * which sets the next timer interval. Every public operation and the tick take the same lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    [DebuggerDisplay("Queue count: {_resolutionQueue.Count}")]
    internal class ResolutionQueue<TData>
        : IDisposable
        where TData : class
    {
        /// <summary>
        /// Raised from inside the lock, one contract per tick, so handlers run while the queue is
        /// locked.
        /// </summary>
        public event EventHandler<ContractResolvedEventArgs<TData>> ResolveContract;

        /// <summary>
        /// Starting timer interval in milliseconds, and also the seed for the running average.
        /// </summary>
        private const int DEFAULT_RESOLUTION_INTERVAL = 50;
        /// <summary>
        /// Gap in milliseconds added to the average handler time when setting the timer interval.
        /// </summary>
        private const int DELAY_BETWEEN_CONTRACT_RESOLUTION = 45;
        /// <summary>
        /// Upper bound in milliseconds on the average used for the interval, so the interval never
        /// exceeds 1045 ms.
        /// </summary>
        private const int PLACE_REQUEST_DURATION_MAXIMUM = 1000;

        private readonly Stopwatch _watch = new Stopwatch();

        private readonly Queue<String> _resolutionQueue = new Queue<String>();
        private readonly IDictionary<String, TData> _subscriptionData = new Dictionary<String, TData>();
        private readonly Timer _resolutionTimer = new Timer();
        /// <summary>
        /// The sample count starts at 0, so the first measured duration fully replaces this seed:
        /// (50 * 0 + d) / 1 = d.
        /// </summary>
        private double _avgSubscriptionDuration = DEFAULT_RESOLUTION_INTERVAL;
        private int _subscriptionRequestsCount = 0;

        private readonly Object _syncObj = new Object();
        private bool _isDisposed;

        public ResolutionQueue()
        {
            _resolutionTimer.Tick += resolutionTimer_Tick;
            _resolutionTimer.Interval = DEFAULT_RESOLUTION_INTERVAL;
        }

        /// <summary>
        /// Counts pending dictionary entries; cancelled keys may still sit in the queue but are not
        /// counted.
        /// </summary>
        public int Count
        {
            [DebuggerStepThrough]
            get { return _subscriptionData.Count; }
        }

        public void Clear()
        {
            lock (_syncObj)
            {
                StopResolution();

                _resolutionQueue.Clear();
                _subscriptionData.Clear();
            }
        }

        /// <summary>
        /// A key that is already pending keeps its place in the queue and only has its data
        /// replaced. A new key is added to both collections. The timer is started only when the
        /// queue was empty, because a non-empty queue means the tick has not yet stopped it.
        /// </summary>
        public void Enqueue(String contractToResolve, TData data)
        {
            ErrorHandlingUtils.Assert(data != null, "Unable to subscribe: SubscriptionData is null.");

            if (data == null)
                return;

            lock (_syncObj)
            {
                if (_isDisposed)
                {
                    Log.Warn("[ResolutionQueue] Object is disposed, but received Enqueue request for {0}.", data);
                    return;
                }

                if (_subscriptionData.ContainsKey(contractToResolve))
                {
                    _subscriptionData[contractToResolve] = data;
                    Log.Warn("[ResolutionQueue] update data for {0}: {1}", contractToResolve, data);
                    return;
                }

                var isBrandNewQueue = _resolutionQueue.Count == 0;

                _subscriptionData.Add(contractToResolve, data);
                _resolutionQueue.Enqueue(contractToResolve);

                if (isBrandNewQueue)
                    StartResolution();
            }
        }

        /// <summary>
        /// Leaves the key in the queue; the tick later dequeues it, finds no data and skips it.
        /// </summary>
        public Boolean TryCancel(String contractToResolve)
        {
            lock (_syncObj)
            {
                if (_subscriptionData.ContainsKey(contractToResolve))
                {
                    _subscriptionData.Remove(contractToResolve);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Clear takes the same lock again, which Monitor allows on the same thread. Disposing a
        /// second time reports an error instead of throwing.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                lock (_syncObj)
                {
                    Clear();
                    _resolutionTimer.Tick -= resolutionTimer_Tick;
                    _resolutionTimer.Dispose();
                    _isDisposed = true;
                }
            }
            else
                ErrorHandlingUtils.HandleError(this, "Object was disposed!");
        }

        protected virtual void StartResolution()
        {
            _resolutionTimer.Enabled = true;
        }

        protected virtual void StopResolution()
        {
            _resolutionTimer.Enabled = false;
        }

        /// <summary>
        /// Dequeues keys until one still has data, removes that entry and raises the event for it.
        /// It then stops after that single key, so one contract is resolved per tick. Keys
        /// cancelled earlier are dropped along the way. Exceptions from the handlers are reported,
        /// not rethrown, so the timer keeps running.
        /// </summary>
        protected void HandleResolutionTimerTick()
        {
            lock (_syncObj)
            {
                try
                {
                    while (_resolutionQueue.Count > 0)
                    {
                        var resolutionRequest = _resolutionQueue.Dequeue();

                        TData data;
                        if (_subscriptionData.TryGetValue(resolutionRequest, out data))
                        {
                            _subscriptionData.Remove(resolutionRequest);
                            fireContractResolved(new ContractResolvedEventArgs<TData>(resolutionRequest, data));
                            break;
                        }
                    }

                    // Stopping only on an empty queue keeps the timer running while later keys
                    // remain.
                    if (_resolutionQueue.Count == 0)
                        StopResolution();
                }
                catch (Exception exc)
                {
                    ErrorHandlingUtils.HandleError(exc, "ResolutionQueue.ResolutionTimer_Tick cause an exception.");
                }
            }
        }

        private void resolutionTimer_Tick(object sender, EventArgs e)
        {
            HandleResolutionTimerTick();
        }

        private void fireContractResolved(ContractResolvedEventArgs<TData> args)
        {
            if (ResolveContract == null)
                return;

            // Timing happens only when there are subscribers, so ticks with no handler leave the
            // average untouched.
            _watch.Start();
            ResolveContract.SafeInvoke(this, args);
            _watch.Stop();

            processedDurationResult((int)_watch.ElapsedMilliseconds);
            // The reset makes the next Start measure from zero rather than accumulate.
            _watch.Reset();
        }

        /// <summary>
        /// Computes a cumulative mean. For example, with an average of 10 over 1 sample and a new
        /// run of 40 ms: (10 * 1 + 40) / 2 = 25, giving an interval of 25 + 45 = 70 ms.
        /// </summary>
        private void processedDurationResult(Int32 elapsedMilliseconds)
        {
            int prevItersCount = _subscriptionRequestsCount;
            double prevAvgResTime = _avgSubscriptionDuration;

            // Recalculate the approximate average request time
            var totalResTime = prevAvgResTime * prevItersCount + elapsedMilliseconds;
            int totalItersCount = prevItersCount + 1;
            var nextAvgResTime = totalResTime / totalItersCount;

            // A negative result is discarded, leaving both the average and the count unchanged.
            if (nextAvgResTime < 0)
                return;

            // Updating
            _avgSubscriptionDuration = nextAvgResTime;
            _subscriptionRequestsCount = totalItersCount;

            updateTimerInterval();
        }

        private void updateTimerInterval()
        {
            // With an average of 1500 ms, the minimum gives 1000 and the interval becomes 1045 ms.
            Int32 actualAvgResTime = (Int32)Math.Min(_avgSubscriptionDuration, PLACE_REQUEST_DURATION_MAXIMUM);
            _resolutionTimer.Interval = actualAvgResTime + DELAY_BETWEEN_CONTRACT_RESOLUTION;
        }
    }
}
