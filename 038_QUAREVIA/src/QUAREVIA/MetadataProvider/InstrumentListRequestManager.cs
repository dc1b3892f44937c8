/*
 * Serves instrument list requests for an exchange and contract type in one of three ways: by
 * joining a download already under way, by reading the metadata cache, or by starting a new
 * chunked metadata request. Requests with the same exchange, request level and instrument type
 * share one entry in _requestsInProgress. That entry holds the chunk progress, the chunk data
 * gathered so far and the waiting requests. Each response chunk is written to the cache, merged
 * into the entry and forwarded to every waiting request. On completion the entry is dropped and
 * the id list is cached, so later requests are answered from the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;

namespace QUAREVIA.MetadataProvider
{
    /// <summary>
    /// Class manages instrument list requests
    /// </summary>
    internal sealed class InstrumentListRequestManager
    {
        private readonly IImsDataAccess _imsDataAccess;
        private readonly MetadataCache _metadataCache;
        private readonly TimeSpan _requestExecutionTimeout;
        /// <summary>
        /// The key is (exchange id, request level, instrument type). Item1 tracks which chunks have
        /// arrived. Item2 holds the converted data keyed by commodity id or instrument id. Item3
        /// lists every request waiting on this download. Every read or write of this dictionary
        /// happens under a lock on the dictionary itself, while callbacks into requests run outside
        /// the lock.
        /// </summary>
        private readonly IDictionary<Tuple<int, MetadataType, CSpecType>, Tuple<ChunkProgressState, Dictionary<int, List<DotNetComponentsLib.InstrumentBasicInfo>>, List<InstrumentListRequest>>> _requestsInProgress;

        public InstrumentListRequestManager(IImsDataAccess imsDataAccess, MetadataCache metadataCache, TimeSpan requestExecutionTimeout)
        {
            _imsDataAccess = imsDataAccess.EnsureArgumentNotNull(nameof(imsDataAccess));
            _metadataCache = metadataCache.EnsureArgumentNotNull(nameof(metadataCache));
            _requestExecutionTimeout = requestExecutionTimeout;

            _requestsInProgress =
                new Dictionary<Tuple<int, MetadataType, CSpecType>, Tuple<ChunkProgressState, Dictionary<int, List<DotNetComponentsLib.InstrumentBasicInfo>>, List<InstrumentListRequest>>>();
        }

        public DotNetComponentsLib.IInstrumentListRequest GetInstrumentList(int requestId, int exchangeId, DotNetComponentsLib.contracttype contractType)
        {
            CSpecType instrumentType = MetadataConverter.Convert(contractType);

            var request = new InstrumentListRequest(requestId, exchangeId, instrumentType);
            Log.Info("InstrumentList request received: {0}", request);

            MetadataType requestLevel = getRequestLevel(contractType);
            var requestKey = Tuple.Create(exchangeId, requestLevel, instrumentType);
            List<DotNetComponentsLib.InstrumentBasicInfo> chunkData = null;
            ChunkProgressState types = null;

            lock (_requestsInProgress)
            {
                // A request that joins a running download gets everything gathered so far in one
                // response, taken as a snapshot under the lock. Because it is added to Item3, it
                // also receives each later chunk from onInstrumentListResponse.
                if (_requestsInProgress.TryGetValue(requestKey, out Tuple<ChunkProgressState, Dictionary<int, List<DotNetComponentsLib.InstrumentBasicInfo>>, List<InstrumentListRequest>> requestInProgress))
                {
                    chunkData = requestInProgress.Item2.Values.SelectMany(x => x).ToList();
                    types = requestInProgress.Item1.Clone();
                    requestInProgress.Item3.Add(request);
                }
            }

            // This is non-null only after joining an entry. An entry with no chunks yet still
            // yields an empty, non-null list, so the joiner gets an empty response carrying the
            // cloned NonStarted-style progress.
            if (chunkData != null)
            {
                request.OnResponse(chunkData.ToArray(), types);
                return request;
            }

            // The cache is consulted only when nothing is in flight. An empty result, meaning no
            // cached ids or any id missing from the cache, falls through to a fresh request.
            DotNetComponentsLib.InstrumentBasicInfo[] instrumentsFromCache = getInstrumentListFromCache(exchangeId, instrumentType);

            if (instrumentsFromCache.Length > 0)
            {
                request.SetUpTimestamps();
                // A cache hit is answered at once and marked complete, so the caller gets the
                // whole list in a single response.
                request.OnResponse(instrumentsFromCache, ChunkProgressState.Completed);
                return request;
            }

            // The lock is released between the first lookup and this insert, so two identical
            // requests arriving together can both reach this point; the second then joins the
            // entry registered by the first.
            lock (_requestsInProgress)
            {
                if (_requestsInProgress.TryGetValue(requestKey, out Tuple<ChunkProgressState, Dictionary<int, List<DotNetComponentsLib.InstrumentBasicInfo>>, List<InstrumentListRequest>> existingRequest))
                {
                    chunkData = existingRequest.Item2.Values.SelectMany(x => x).ToList();
                    types = existingRequest.Item1.Clone();
                    existingRequest.Item3.Add(request);
                }
                else
                {
                    // A new entry starts with empty data. Only the caller that creates it goes on
                    // to send the metadata request, and every later caller joins it.
                    var requests = new List<InstrumentListRequest>();
                    requests.Add(request);

                    _requestsInProgress.Add(requestKey,
                        Tuple.Create(ChunkProgressState.NonStarted,
                            new Dictionary<int, List<DotNetComponentsLib.InstrumentBasicInfo>>(),
                            requests));
                }
            }

            if (chunkData != null)
            {
                request.OnResponse(chunkData.ToArray(), types);
                return request;
            }

            var metadataRequest = new MetadataRequest(exchangeId, requestLevel, instrumentType, true);

            request.SetRequestSentTime();

            // Each response for this request, including a failure with a null response and an
            // error description, is handled by onInstrumentListResponse. That handler finds the
            // shared entry again from the request's exchange, level and instrument type.
            _imsDataAccess.RequestMetadata(
                metadataRequest,
                (response, errorDescription) => onInstrumentListResponse(metadataRequest, response, errorDescription),
                _requestExecutionTimeout);

            return request;
        }

        /// <summary>
        /// Futures and Options are fetched at commodity level, and every other contract type at
        /// instrument level. For example, Futures maps to MetadataType.Commodity, so a Futures and
        /// an Options request for the same exchange still get distinct keys through their
        /// CSpecType.
        /// </summary>
        private static MetadataType getRequestLevel(DotNetComponentsLib.contracttype contractType)
        {
            switch (contractType)
            {
                case DotNetComponentsLib.contracttype.Futures:
                case DotNetComponentsLib.contracttype.Options:
                    return MetadataType.Commodity;
            }
            return MetadataType.Instrument;
        }

        /// <summary>
        /// Handles one response chunk. It updates progress, the cache and the shared entry under
        /// the lock, then notifies the waiting requests after the lock is released.
        /// </summary>
        private void onInstrumentListResponse(MetadataRequest request, MetadataResponse response, string errorDescription)
        {
            List<InstrumentListRequest> requests = new List<InstrumentListRequest>();
            ChunkProgressState progressState;
            Dictionary<int, List<DotNetComponentsLib.InstrumentBasicInfo>> chunkData = new Dictionary<int, List<DotNetComponentsLib.InstrumentBasicInfo>>();

            try
            {
                lock (_requestsInProgress)
                {
                    var requestKey = Tuple.Create(request.ExchangeId, request.MetadataType, request.CSpecType);

                    if (!_requestsInProgress.TryGetValue(requestKey, out Tuple<ChunkProgressState, Dictionary<int, List<DotNetComponentsLib.InstrumentBasicInfo>>, List<InstrumentListRequest>> requestInProgress))
                    {
                        Log.Error("[InstrumentListRequestManager.onInstrumentListResponse] Unexpected response for {0}.", request);
                        return;
                    }

                    // The waiting requests are copied under the lock, so the notification loops
                    // outside it iterate a stable list even while new requests join.
                    requests = new List<InstrumentListRequest>(requestInProgress.Item3);
                    try
                    {
                        // A null response, or any exception from AddNewChunk, removes the entry so
                        // the next GetInstrumentList starts a fresh download. Only
                        // InvalidOperationException is caught below and reported to the waiting
                        // requests.
                        if (response == null)
                            throw new InvalidOperationException(errorDescription);

                        requestInProgress.Item1.AddNewChunk(response.ChunkNumber, response.ChunkCount);
                    }
                    catch
                    {
                        _requestsInProgress.Remove(requestKey);

                        throw;
                    }
                    
                    if (response.Metadata != null)
                    {
                        Log.Info(
                            "MetadataResponse of '{0}' received ({1} of {2}), commodities: {3}, instruments: {4}, prefixes: {5}",
                            request, response.ChunkNumber, response.ChunkCount, response.Metadata.Commodities.Count, response.Metadata.Instruments.Count, response.Metadata.PrefixMetadatas.Count);

                        // Every commodity, instrument, currency and prefix in the chunk is cached,
                        // not just those matching the requested instrument type.
                        _metadataCache.SetInstruments(response.Metadata.Instruments);
                        _metadataCache.SetCommodities(response.Metadata.Commodities);
                        _metadataCache.SetCurrencies(response.Metadata.Currencies);
                        _metadataCache.SetPrefixes(response.Metadata.PrefixMetadatas);

                        chunkData = convert(response, request.CSpecType);
                    }
                    else
                    {
                        Log.Info("MetadataResponse of '{0}' received ({1} of {2}) with null metadata", request, response.ChunkNumber, response.ChunkCount);
                    }

                    foreach (var kvp in chunkData)
                    {
                        // Chunks are merged by id, so a later chunk carrying an id already present
                        // replaces the earlier list for that id.
                        requestInProgress.Item2[kvp.Key] = kvp.Value;
                    }

                    // On completion, the ids gathered across all chunks become the cached id list
                    // that getInstrumentListFromCache reads. For example, chunk 1 with commodities
                    // {10, 11} and chunk 2 with {12} store [10, 11, 12].
                    if (requestInProgress.Item1.IsCompleted)
                    {
                        _requestsInProgress.Remove(requestKey);

                        _metadataCache.SetInstrumentsIds(request.ExchangeId, request.CSpecType, requestInProgress.Item2.Keys.ToArray());
                    }

                    // Progress is cloned so that requests notified outside the lock never see
                    // later changes to the shared state.
                    progressState = requestInProgress.Item1.Clone();
                }

                // Only this chunk's converted data is sent, so requests receive the list
                // incrementally. A chunk with null metadata still delivers an empty array with the
                // updated progress.
                updateRequests(requests, chunkData.Values.SelectMany(x => x).ToArray(), progressState);
            }
            catch (InvalidOperationException e)
            {
                Log.Error(e, "[InstrumentListRequestManager.onInstrumentListResponse] {0}.", e.Message);

                setRequestsError(requests, response, e.Message);
            }
        }

        /// <summary>
        /// Response-received time is set only when progress is complete. An exception from one
        /// request is logged and does not stop the others from being notified.
        /// </summary>
        private void updateRequests(IEnumerable<InstrumentListRequest> requests, DotNetComponentsLib.InstrumentBasicInfo[] chunkData, ChunkProgressState progressState)
        {
            foreach (var request in requests)
            {
                try
                {
                    if (progressState.IsCompleted)
                        request.SetResponseReceivedTime();

                    request.OnResponse(chunkData, progressState);
                }
                catch (Exception e)
                {
                    Log.Error(e, "[InstrumentListRequestManager.updateRequests] Request {0} has thrown an exception.", request);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from cached ids and returns an empty array as a miss marker. Any id
        /// missing from the cache makes the whole lookup a miss rather than a partial list.
        /// </summary>
        private DotNetComponentsLib.InstrumentBasicInfo[] getInstrumentListFromCache(int exchangeId, CSpecType cspecType)
        {
            IList<int> instrumentIds = _metadataCache.GetInstrumentsIds(exchangeId, cspecType);
            if (instrumentIds.Count == 0)
                return new DotNetComponentsLib.InstrumentBasicInfo[] { };

            List<DotNetComponentsLib.InstrumentBasicInfo> result = new List<DotNetComponentsLib.InstrumentBasicInfo>();

            if (MetadataConverter.ShallUseCommodity(cspecType))
            {
                var commodities = _metadataCache.GetCommodities(instrumentIds, out var notFound);
                if (notFound.Count > 0)
                    return new DotNetComponentsLib.InstrumentBasicInfo[] { };

                foreach (var commodity in commodities.Values)
                {
                    foreach (var prefixId in commodity.PrefixMetadataIds)
                    {
                        // Prefixes absent from the cache are silently skipped, so a commodity can
                        // contribute fewer entries than it has prefix ids.
                        if (_metadataCache.TryGetPrefix(prefixId, out var prefix))
                            result.Add(MetadataConverter.ConvertFuturesOrOptions(commodity, prefix));
                    }
                }
            }
            else
            {
                var instruments = _metadataCache.GetInstruments(instrumentIds, out var notFound);
                if (notFound.Count > 0)
                    return new DotNetComponentsLib.InstrumentBasicInfo[] { };

                foreach (var instrument in instruments)
                {
                    try
                    {
                        result.Add(MetadataConverter.ConvertGenericInstrument(instrument.Value));
                    }
                    catch (Exception e)
                    {
                        // An instrument that fails to convert is logged and left out, and the rest
                        // of the list is still returned.
                        Log.Error("[MetadataConverter.ConvertGenericInstrument] Instrument: {0}. {1}", instrument.Value.FullName, e.Message);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Converts one chunk into lists keyed by commodity id (one entry per commodity and prefix)
        /// or by instrument id (one entry each).
        /// </summary>
        private Dictionary<int, List<DotNetComponentsLib.InstrumentBasicInfo>> convert(MetadataResponse response, CSpecType instrumentType)
        {
            var metadata = response.Metadata;
            var result = new Dictionary<int, List<DotNetComponentsLib.InstrumentBasicInfo>>();

            if (MetadataConverter.ShallUseCommodity(instrumentType))
            {
                Func<QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces.ICommodityMetadata, bool> commodityFilter;
                // Any commodity-based type other than Futures is treated as options here. The
                // filter keeps only commodities of the matching kind from the chunk.
                if (instrumentType == CSpecType.Futures)
                    commodityFilter = commodityMetadata => MetadataConverter.IsFutures(commodityMetadata);
                else
                    commodityFilter = commodityPair => MetadataConverter.IsOption(commodityPair.CommodityType);

                foreach (var commodityMetadata in metadata.Commodities.Values.Where(commodityFilter))
                {
                    foreach (var prefixId in commodityMetadata.PrefixMetadataIds)
                    {
                        if (!metadata.PrefixMetadatas.TryGetValue(prefixId, out var prefixMetadata))
                        {
                            Log.Error("[InstrumentListRequestManager.convert] PrefixMetadata: {0} shall exist in metadata container.", prefixId);

                            continue;
                        }

                        // The key is created only once a prefix is found, so a commodity whose
                        // prefixes are all missing gets no entry and is left out of the completed
                        // id list.
                        if (!result.ContainsKey(commodityMetadata.CommodityId))
                            result[commodityMetadata.CommodityId] = new List<DotNetComponentsLib.InstrumentBasicInfo>();

                        DotNetComponentsLib.InstrumentBasicInfo instrument = MetadataConverter.ConvertFuturesOrOptions(commodityMetadata, prefixMetadata);

                        result[commodityMetadata.CommodityId].Add(instrument);
                    }
                }
            }
            else
            {
                foreach (var instrumentMetadata in metadata.Instruments.Values)
                {
                    try
                    {
                        // If conversion or the id registration throws, the instrument's entry is
                        // removed. It is then neither delivered to requests nor counted in the
                        // completed id list.
                        result.Add(
                            instrumentMetadata.InstrumentId,
                            new List<DotNetComponentsLib.InstrumentBasicInfo>
                            {
                                MetadataConverter.ConvertGenericInstrument(instrumentMetadata)
                            });

                        // Records the mapping from the instrument's full name to its id, using
                        // default request parameters.
                        _metadataCache.SetInstrumentId(instrumentMetadata.FullName, default(DotNetComponentsLib.InstrumentInfoRequestParams), instrumentMetadata.InstrumentId);
                    }
                    catch (Exception e)
                    {
                        Log.Error("[InstrumentListRequestManager.convert] Instrument: {0}. {1}", instrumentMetadata.FullName, e.Message);

                        result.Remove(instrumentMetadata.InstrumentId);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sends the error description to each request. An exception from one request is logged so
        /// the remaining requests still get the error.
        /// </summary>
        private void setRequestsError(IEnumerable<InstrumentListRequest> requests, MetadataResponse response, string errorDescription)
        {
            foreach (var request in requests)
            {
                try
                {
                    request.OnError(errorDescription);
                }
                catch (Exception e)
                {
                    Log.Error(e, "[InstrumentListRequestManager.setRequestsError] Request {0} throwed an exception.", request);
                }
            }
        }
    }
}
