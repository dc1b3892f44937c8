/*
 * Removes duplicate instrument resolution requests and groups single-item requests into shared
 * batches before they go to the IMS data access layer. A request equal to one already in progress,
 * as judged by RequestComparer, is not sent again; its handler joins the list kept in _requests,
 * and that whole list is called when the first copy's response arrives. When a consolidation
 * interval is set, single-item requests are merged into one pending Consolidation. That batch is
 * sent when a server-time tick reaches its deadline or when it reaches the size limit, while
 * multi-item requests go out unchanged. The lock guards _requests and _consolidation, and sends
 * and handler calls happen outside it.
 */
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAREVIA.MetadataProvider
{
    /// <summary>
    /// A single instance is shared by many callers. Every request, whether batched or not, is first
    /// recorded in _requests so that later identical requests can attach to it.
    /// </summary>
    internal sealed class BatchInstrumentResolutionRequestAggregator
    {
        /// <summary>
        /// A zero consolidation interval turns batching off. The batch size limit counts distinct
        /// resolution items, not callers.
        /// </summary>
        public BatchInstrumentResolutionRequestAggregator(
            ITimeProvider timeProvider,
            IImsDataAccess imsDataAccess,
            TimeSpan requestExecutionTimeout,
            TimeSpan requestConsolidationInterval,
            uint consolidationBatchMaxSize = 1000)
        {
            _timeProvider = timeProvider.EnsureArgumentNotNull("timeProvider");
            _imsDataAccess = imsDataAccess.EnsureArgumentNotNull("imsDataAccess");
            _requestExecutionTimeout = requestExecutionTimeout;
            _requestConsolidationInterval = requestConsolidationInterval;
            _consolidationBatchMaxSize = consolidationBatchMaxSize;
            // Time ticks drive the sending of batches that have waited long enough, so a pending
            // batch goes out only after the time provider raises an event at or past its deadline.
            _timeProvider.ServerUtcTimeChanged += onTimeTick;
        }

        public void RequestInstruments(BatchInstrumentResolutionRequest request, BatchInstrumentResolutionResponseHandler handler)
        {
            // The call is made only when doAggregate returns true. That can be the caller's own
            // request or a full batch that replaced it through the ref parameters.
            if (doAggregate(ref request, ref handler))
            {
                Log.Info($"[{nameof(BatchInstrumentResolutionRequestAggregator)}.{nameof(RequestInstruments)}] {request}.");
                try
                {
                    // This runs outside the lock, so a slow or failing send does not block other
                    // callers from aggregating.
                    _imsDataAccess.RequestInstruments(request, handler, _requestExecutionTimeout);
                }
                catch (Exception ex)
                {
                    // The handler here is already wrapped by doAggregate, so reporting the failure
                    // also removes the entry from _requests and notifies every attached duplicate.
                    // The exception still reaches this caller.
                    handler(null, ex.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns true when the caller must send request with handler now, and false when the
        /// request was attached to an in-flight duplicate or left in the pending batch. When the
        /// batch fills up, both ref arguments are replaced with the batch's request and dispatcher.
        /// </summary>
        private bool doAggregate(ref BatchInstrumentResolutionRequest request, ref BatchInstrumentResolutionResponseHandler handler)
        {
            // The original request is captured because request may later be overwritten with the
            // batch request. The wrapper must remove the caller's own key from _requests.
            BatchInstrumentResolutionRequest initialRequest = request;

            lock (_syncObject)
            {
                if (_requests.TryGetValue(request, out var handlers))
                {
                    Log.Debug("[BatchInstrumentResolutionRequestAggregator.RequestInstruments] The same request is already in progress. Handler is attached to existing request: {0}", request);

                    // A duplicate gets no callback of its own from IMS. Its handler is called from
                    // responseHandler when the first identical request completes.
                    handlers.Add(handler);

                    return false;
                }

                _requests.Add(request, new List<BatchInstrumentResolutionResponseHandler> { handler });

                // The caller's handler is now stored in _requests, and what travels on is a
                // wrapper. Whichever path delivers the response (direct call or batch fan-out), it
                // removes the entry and notifies all duplicates.
                handler = (response, error) => { responseHandler(initialRequest, response, error); };

                // Requests with several items are never merged, so only single-item requests wait
                // for a batch.
                if (_requestConsolidationInterval == TimeSpan.Zero || request.ResolutionItems.Count > 1)
                {
                    return true;
                }

                if (_consolidation == null)
                {
                    // The deadline is set by the first request to enter a new batch. Later
                    // requests share it, so none waits longer than one interval after the batch
                    // started.
                    _consolidation = new Consolidation(_timeProvider.GetUTCTime() + _requestConsolidationInterval);
                }

                _consolidation.Add(request, handler);

                // With the default limit of 1000, the request that brings the batch to 1000
                // distinct items triggers an immediate send. A repeated item does not raise the
                // count.
                if (_consolidation.Request.ResolutionItems.Count < _consolidationBatchMaxSize)
                {
                    return false;
                }

                Log.Info($"[{nameof(BatchInstrumentResolutionRequestAggregator)}.RequestInstruments] " +
                    $"Aggregation batch max size reached: {_consolidation.Request.ResolutionItems.Count}");

                request = _consolidation.Request;
                handler = _consolidation.HandleResponse;
                // The pending slot is cleared under the lock, so the next single-item request
                // starts a new batch and the full one is sent only by this caller.
                _consolidation = null;

                return true;
            }
        }

        /// <summary>
        /// Called through the wrapper made in doAggregate, with the caller's original request as
        /// the key.
        /// </summary>
        private void responseHandler(
            BatchInstrumentResolutionRequest request,
            BatchInstrumentResolutionResponse response,
            string errorDescription)
        {
            List<BatchInstrumentResolutionResponseHandler> handlers;
            lock(_syncObject)
            {
                if (!_requests.TryGetValue(request, out handlers))
                {
                    Log.Error($"[{nameof(BatchInstrumentResolutionRequestAggregator)}.{nameof(responseHandler)}] Unexpected response.");
                    return;
                }

                // The entry is removed before handlers run, so a new identical request made from
                // inside a handler starts a fresh call instead of joining a finished one.
                _requests.Remove(request);
            }

            // The handlers run outside the lock, so a handler can call back into this class
            // without deadlocking.
            foreach (var handler in handlers)
            {
                handler(response, errorDescription);
            }
        }

        /// <summary>
        /// Raised on every server-time change. It only acts when a pending batch's deadline has
        /// been reached.
        /// </summary>
        private void onTimeTick(object sender, DateTime newDateTime)
        {
            try
            {
                Consolidation consolidation = null;

                lock (_syncObject)
                {
                    // Example: with a 200 ms interval and a batch started at 10:00:00.000, a tick
                    // at 10:00:00.150 leaves the batch waiting, and a tick at 10:00:00.200 sends
                    // it.
                    if (_consolidation != null && _consolidation.SendWhen <= newDateTime)
                    {
                        consolidation = _consolidation;
                        _consolidation = null;
                    }
                }

                if (consolidation != null)
                {
                    Log.Info($"[{nameof(BatchInstrumentResolutionRequestAggregator)}.{nameof(onTimeTick)}] " +
                        $"Consolidation time elapsed, request {consolidation.Request}.");

                    try
                    {
                        _imsDataAccess.RequestInstruments(
                            consolidation.Request,
                            consolidation.HandleResponse,
                            _requestExecutionTimeout);
                    }
                    catch (Exception ex)
                    {
                        // On a send failure, every caller in the batch receives the error before
                        // the exception is rethrown.
                        consolidation.HandleResponse(null, ex.Message);
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // The rethrown send failure ends here and is logged, so it does not propagate into
                // the code that raised the time event.
                Log.Error(ex, $"{nameof(BatchInstrumentResolutionRequestAggregator)}.{nameof(onTimeTick)} Error.");
            }
        }

        private readonly IImsDataAccess _imsDataAccess;

        private readonly TimeSpan _requestExecutionTimeout;

        private readonly TimeSpan _requestConsolidationInterval;

        private readonly uint _consolidationBatchMaxSize;

        private readonly ITimeProvider _timeProvider;

        private readonly object _syncObject = new object();

        /// <summary>
        /// The batch still being filled. It is null when no single-item request is waiting.
        /// </summary>
        private Consolidation _consolidation;

        /// <summary>
        /// Keyed by the caller's original request using value equality, so identical requests from
        /// different callers map to one entry.
        /// </summary>
        private readonly IDictionary<BatchInstrumentResolutionRequest, List<BatchInstrumentResolutionResponseHandler>> _requests =
            new Dictionary<BatchInstrumentResolutionRequest, List<BatchInstrumentResolutionResponseHandler>>(new RequestComparer());

        /// <summary>
        /// Collects single-item requests into one combined request and maps each distinct item back
        /// to the handlers waiting for it.
        /// </summary>
        private sealed class Consolidation
        {
            public Consolidation(DateTime sendWhen)
            {
                SendWhen = sendWhen;

                // A new batch starts empty with no metadata flags. Flags are added by Add as
                // requests join.
                Request = new BatchInstrumentResolutionRequest(
                    new List<ResolutionRequestItem>(),
                    ReturnMetadataFor.None,
                    false);
            }

            public DateTime SendWhen { get; private set; }

            public BatchInstrumentResolutionRequest Request { get; private set; }

            /// <summary>
            /// Only the first resolution item of the incoming request is used, since doAggregate
            /// only passes single-item requests here.
            /// </summary>
            public void Add(
                BatchInstrumentResolutionRequest request,
                BatchInstrumentResolutionResponseHandler handler)
            {
                var item = request?.ResolutionItems?.FirstOrDefault();
                if (item != null)
                {
                    // The batch's ReturnMetadata is the union of every member's flags. Example: a
                    // batch with flag A that receives a request with B is rebuilt with A|B, while
                    // a request asking only for A leaves it unchanged.
                    if ((Request.ReturnMetadata | request.ReturnMetadata) != Request.ReturnMetadata)
                    {
                        Request = new BatchInstrumentResolutionRequest(Request.ResolutionItems, Request.ReturnMetadata | request.ReturnMetadata);
                    }

                    // An item already in the batch is not added to the request again. Its handler
                    // simply joins that item's list, so the request to IMS holds each item once.
                    if (_handlers.TryGetValue(item, out var handlers))
                    {
                        handlers.Add(handler);
                    }
                    else
                    {
                        _handlers.Add(item, new List<BatchInstrumentResolutionResponseHandler> { handler });
                        Request.ResolutionItems.Add(item);
                    }
                }
            }

            /// <summary>
            /// Used as the handler for the combined request. It splits the batch response back into
            /// one response per caller.
            /// </summary>
            public void HandleResponse(BatchInstrumentResolutionResponse response, string errorDescription)
            {
                // A null response means the whole batch failed, so every handler of every item
                // receives the error.
                if (response == null)
                {
                    Log.Error(
                        $"[{nameof(BatchInstrumentResolutionRequestAggregator)}.{nameof(Consolidation)}.{nameof(HandleResponse)}] " +
                        $"Consolidated batch request failed: '{errorDescription}'.");

                    foreach (var handlers in _handlers.Values)
                    {
                        foreach (var handler in handlers)
                        {
                            handler(null, errorDescription);
                        }
                    }

                    return;
                }

                Log.Info($"[{nameof(BatchInstrumentResolutionRequestAggregator)}.{nameof(Consolidation)}.{nameof(HandleResponse)}] " +
                    $"Consolidated batch response: {response.ResponseItems.Count} items.");

                foreach (var item in response.ResponseItems)
                {
                    // Response items are matched to waiting callers through RequestItem, using the
                    // same item equality that was used when the batch was built.
                    if (!_handlers.TryGetValue(item.RequestItem, out var handlers))
                    {
                        Log.Error(
                            $"[{nameof(BatchInstrumentResolutionRequestAggregator)}.{nameof(Consolidation)}.{nameof(HandleResponse)}] " +
                            $"Unexpected response item:{item}");

                        continue;
                    }

                    // Each caller gets a response with just its own item, plus the batch's shared
                    // metadata and chunk numbers.
                    var r = new BatchInstrumentResolutionResponse(
                        response.Metadata,
                        response.ChunkNumber,
                        response.ChunkCount,
                        new[] { item });

                    foreach (var handler in handlers)
                    {
                        handler(r, errorDescription);
                    }
                }
            }

            private readonly IDictionary<ResolutionRequestItem, List<BatchInstrumentResolutionResponseHandler>> _handlers =
                new Dictionary<ResolutionRequestItem, List<BatchInstrumentResolutionResponseHandler>>(new RequestItemComparer());
        }

        /// <summary>
        /// Equality is left to the request's own Equals. The hash covers ReturnMetadata and every
        /// item in order, so any field it hashes must also be part of that Equals, or equal
        /// requests would land in different buckets.
        /// </summary>
        private sealed class RequestComparer : IEqualityComparer<BatchInstrumentResolutionRequest>
        {
            public bool Equals(BatchInstrumentResolutionRequest x, BatchInstrumentResolutionRequest y)
            {
                if (x == null)
                {
                    return y == null;
                }

                return x.Equals(y);
            }

            public int GetHashCode(BatchInstrumentResolutionRequest request)
            {
                int hash = HashCodeUtility.SEED;
                if (request != null)
                {
                    hash = HashCodeUtility.hash(hash, request.ReturnMetadata);

                    foreach (var item in request.ResolutionItems)
                    {
                        hash = requestItemHash(hash, item);
                    }
                }

                return hash;
            }
        }

        /// <summary>
        /// Used for the batch item map. It hashes the same fields as requestItemHash and delegates
        /// equality to the item's own Equals.
        /// </summary>
        private sealed class RequestItemComparer : IEqualityComparer<ResolutionRequestItem>
        {
            public bool Equals(ResolutionRequestItem x, ResolutionRequestItem y)
            {
                if (x == null)
                {
                    return y == null;
                }

                return x.Equals(y);
            }

            public int GetHashCode(ResolutionRequestItem obj)
            {
                return requestItemHash(HashCodeUtility.SEED, obj);
            }
        }

        /// <summary>
        /// Folds the item's resolution settings into the running hash in a fixed order. A null item
        /// leaves the seed unchanged.
        /// </summary>
        private static int requestItemHash(int seed, ResolutionRequestItem item)
        {
            int hash = seed;

            if (item != null)
            {
                hash = HashCodeUtility.hash(hash, item.ProposedSymbol);

                hash = HashCodeUtility.hash(hash, item.SymbolType);

                hash = HashCodeUtility.hash(hash, item.UnderlyingPrice);

                hash = HashCodeUtility.hash(hash, item.InstrumentResolutionMode);

                hash = HashCodeUtility.hash(hash, item.SubscriptionLevel);

                hash = HashCodeUtility.hash(hash, item.DialectCode);

                hash = HashCodeUtility.hash(hash, item.ResolveDeadInstrument);

                hash = HashCodeUtility.hash(hash, item.PreferredCountries);

                hash = HashCodeUtility.hash(hash, item.PreferredTypes);
            }

            return hash;
        }
    }
}
