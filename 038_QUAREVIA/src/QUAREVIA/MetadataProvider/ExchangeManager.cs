/*
 * Answers exchange list requests either straight from the metadata cache or through one shared
 * metadata query to the IMS connection. When the cache is empty, each request is queued under a
 * lock, and only the request that finds the queue empty sends the query, so concurrent callers
 * share a single round trip. The callback converts the returned exchanges, stores them in the
 * cache and completes every queued request with the same array, or fails them all with the error
 * text. In both paths the queue is swapped for a fresh list under the lock, and the old list is
 * completed outside it.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Metadata.Domain.Metadata.Instrument;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;
using DotNetComponentsLib;

namespace QUAREVIA.MetadataProvider
{
    public sealed class ExchangeManager
    {
        public ExchangeManager(IImsDataAccess imsDataAccess, MetadataCache metadataCache,
            TimeSpan requestExecutionTimeout)
        {
            _imsDataAccess = imsDataAccess.EnsureArgumentNotNull("imsDataAccess");
            _metadataCache = metadataCache.EnsureArgumentNotNull("metadataCache");
            _requestExecutionTimeout = requestExecutionTimeout;
            _awaitingRequests = new List<ExchangeListRequest>();
        }

        /// <summary>
        /// Returns the request at once. It is either already completed from the cache, or it is
        /// completed later by onResponse or setRequestsError.
        /// </summary>
        public IExchangeListRequest GetExchangeList(int requestId)
        {
            var request = new ExchangeListRequest(requestId);

            var exchanges = _metadataCache.GetExchanges();
            if (exchanges != null)
            {
                // The cached answer is delivered before returning, so this path neither sends a
                // query nor queues the request.
                request.SetUpTimestamps();
                request.OnResponse(convert(exchanges));
                return request;
            }
            request.SetRequestSentTime();

            lock (_syncObject)
            {
                // An empty queue means no query is in flight. Later callers only append and wait
                // for the same answer.
                if (_awaitingRequests.Count == 0)
                {
                    var metadataRequest = new MetadataRequest(0, MetadataType.NoMetadata,
                        CSpecType.CST_ANY_INSTRUMENT, false,
                        ReturnMetadataFor.EchangeReferences | ReturnMetadataFor.SupportedData | 
                        ReturnMetadataFor.InstrumentCategoryReferences | ReturnMetadataFor.SessionReferences,
                        false);
                    _imsDataAccess.RequestMetadata(metadataRequest, onResponse, _requestExecutionTimeout);
                }
                _awaitingRequests.Add(request);
            }

            return request;
        }

        /// <summary>
        /// A null response fails every waiting request. A response with null metadata still
        /// completes them, with an empty exchange array.
        /// </summary>
        private void onResponse(MetadataResponse response, string errorDescription)
        {
            if (response == null)
            {
                if (string.IsNullOrEmpty(errorDescription))
                {
                    Log.Warn("[ExchangeManager.onResponse] Empty error description.");
                }
                setRequestsError(errorDescription);
                return;
            }

            var exchanges = new ExchangeInfo[0];
            if (response.Metadata != null)
            {
                _metadataCache.SetExchanges(response.Metadata.Exchanges);
                exchanges = convert(response.Metadata.Exchanges.Values);
            }
            else
            {
                Log.Warn("[ExchangeManager.onResponse] Null metadata received.");
            }

            IList<ExchangeListRequest> awaitingRequests;
            lock (_syncObject)
            {
                // Swapping the list under the lock lets requests that arrive after this point
                // start a new query, while the taken list is completed without holding the lock.
                awaitingRequests = _awaitingRequests;
                _awaitingRequests = new List<ExchangeListRequest>();
            }
            foreach (var request in awaitingRequests)
            {
                request.SetResponseReceivedTime();
                request.OnResponse(exchanges);
            }
        }

        private void setRequestsError(string errorDescription)
        {
            IList<ExchangeListRequest> awaitingRequests;
            lock (_syncObject)
            {
                awaitingRequests = _awaitingRequests;
                _awaitingRequests = new List<ExchangeListRequest>();
            }
            foreach (var request in awaitingRequests)
            {
                request.OnError(errorDescription);
            }
        }

        /// <summary>
        /// Maps each exchange metadata entry to an ExchangeInfo in enumeration order; an empty
        /// collection gives an empty array.
        /// </summary>
        private static ExchangeInfo[] convert(ICollection<IExchangeMetadata> exchangeMetadata)
        {
            var exchangeInfos = new List<ExchangeInfo>(exchangeMetadata.Count);
            foreach (var exchangeMetadatum in exchangeMetadata)
            {
                exchangeInfos.Add(new ExchangeInfo
                {
                    Abbreviation = exchangeMetadatum.Abbreviation,
                    id = exchangeMetadatum.ExchangeId,
                    name = exchangeMetadatum.Name,
                    TypeMask = calculateMask(exchangeMetadatum.SupportedCSpecTypes),
                    DisplayType = (byte)exchangeMetadatum.ExchangeDisplayType
                });
            }

            return exchangeInfos.ToArray();
        }

        /// <summary>
        /// Translates each supported type flag into its CSpecTypeEnum bit and ORs the bits
        /// together. For example, Futures plus Options gives CST_FUTURE | CST_OPTION, and no flags
        /// gives 0.
        /// </summary>
        private static int calculateMask(SupportedCSpecType types)
        {
            return (types.HasFlag(SupportedCSpecType.Futures) ? (int) CSpecTypeEnum.CST_FUTURE : 0) |
                   (types.HasFlag(SupportedCSpecType.Spreads) ? (int) CSpecTypeEnum.CST_SPREAD : 0) |
                   (types.HasFlag(SupportedCSpecType.Packs) ? (int) CSpecTypeEnum.CST_PACK : 0) |
                   (types.HasFlag(SupportedCSpecType.Calendars) ? (int) CSpecTypeEnum.CST_CALENDAR : 0) |
                   (types.HasFlag(SupportedCSpecType.Options) ? (int) CSpecTypeEnum.CST_OPTION : 0) |
                   (types.HasFlag(SupportedCSpecType.OptionStrategies) ? (int) CSpecTypeEnum.CST_OPTION_STRATEGY : 0) |
                   (types.HasFlag(SupportedCSpecType.Cash) ? (int) CSpecTypeEnum.CST_CASH : 0);
        }

        private readonly IImsDataAccess _imsDataAccess;
        private readonly MetadataCache _metadataCache;
        /// <summary>
        /// Not readonly because both completion paths replace it with a new list; access is guarded
        /// by _syncObject.
        /// </summary>
        private IList<ExchangeListRequest> _awaitingRequests;
        private readonly TimeSpan _requestExecutionTimeout;
        private readonly object _syncObject = new object();
    }
}
