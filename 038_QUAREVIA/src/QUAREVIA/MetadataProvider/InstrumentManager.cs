/*
 * Answers requests for instrument and futures-contract information by first building replies from
 * a shared MetadataCache and then sending batch resolution requests through an aggregator for the
 * symbols the cache cannot answer. Requests that ask for updates are kept in two concurrent
 * dictionaries and given an unsubscribe callback, and a SubscriptionCounter tracks which symbol
 * and parameter pairs already hold a server subscription. Resolution responses fill the request,
 * write resolutions and metadata back into the cache, and count new subscriptions. After Subscribe
 * is called, pushed metadata updates are merged into the cache and then re-delivered to every
 * active request. A failover that reaches Connected clears the counter and resends every active
 * request.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;

using KeyValuePairOfInstrument = System.Collections.Generic.KeyValuePair<QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces.IInstrumentMetadata, int>;
using IImsDataAccess = QUAREVIA.Market.Client.ImsConnection.IImsDataAccess;
using BatchInstrumentResolutionRequest = QUAREVIA.Market.Domain.Metadata.Protocol.BatchInstrumentResolutionRequest;
using BatchInstrumentResolutionResponseHandler = QUAREVIA.Market.Client.ImsConnection.BatchInstrumentResolutionResponseHandler;
using BatchInstrumentResolutionResponse = QUAREVIA.Market.Domain.Metadata.Protocol.BatchInstrumentResolutionResponse;
using ResolutionRequestItem = QUAREVIA.Market.Domain.Metadata.Protocol.ResolutionRequestItem;
using ResolutionResponseItem = QUAREVIA.Market.Domain.Metadata.Protocol.ResolutionResponseItem;
using InstrumentResolutionMode = QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums.InstrumentResolutionMode;
using SubscriptionLevel = QUAREVIA.Market.Domain.Metadata.Protocol.Enums.SubscriptionLevel;
using InstrumentResolutionErrorLevel = QUAREVIA.Market.Domain.Metadata.Protocol.Enums.InstrumentResolutionErrorLevel;
using SubscriptionErrorLevel = QUAREVIA.Market.Domain.Metadata.Protocol.Enums.SubscriptionErrorLevel;
using ResolutionResponseFlags = QUAREVIA.Market.Domain.Metadata.Protocol.Enums.ResolutionResponseFlags;
using MetadataUpdate = QUAREVIA.Market.Domain.Metadata.Protocol.MetadataUpdate<QUAREVIA.Market.Domain.Metadata.Protocol.MetadataContainer>;
using MetadataContainer = QUAREVIA.Market.Domain.Metadata.Protocol.MetadataContainer;
using UnicasterFailoverState = QUAREVIA.Framework.Core.UnicasterContract.UnicasterFailoverState;
using IInstrumentMetadata = QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces.IInstrumentMetadata;
using ICommodityMetadata = QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces.ICommodityMetadata;
using ICurrencyMetadata = QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces.ICurrencyMetadata;
using PrefixMetadata = QUAREVIA.Market.Domain.Metadata.Instrument.PrefixMetadata;
using LiquidityBandMetadata = QUAREVIA.Market.Domain.Metadata.Instrument.LiquidityBandMetadata;
using StrategyMetadata = QUAREVIA.Market.Domain.Metadata.Instrument.StrategyMetadata;
using ReturnMetadataFor = QUAREVIA.Market.Domain.Metadata.Protocol.Enums.ReturnMetadataFor;
using SymbolType = QUAREVIA.Market.Domain.Metadata.Protocol.Enums.SymbolType;
using InstrumentInfoRequestParams = DotNetComponentsLib.InstrumentInfoRequestParams;
using IFuturesContractInfoRequest = DotNetComponentsLib.IFuturesContractInfoRequest;
using System.Linq;
using DotNetComponentsLib;
using Interfaces = QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;

namespace QUAREVIA.MetadataProvider
{
    /// <summary>
    /// Owns the routing between callers, the cache and the server; its callbacks run from the
    /// aggregator and from IImsDataAccess events, so shared state is kept in concurrent
    /// dictionaries.
    /// </summary>
    internal sealed class InstrumentManager
    {
        /// <summary>
        /// Passed as the underlying-price argument of every ResolutionRequestItem built in this
        /// class, both for subscribe and unsubscribe items.
        /// </summary>
        private const double FAKE_UNDERLYING_PRICE = 1.0;
        /// <summary>
        /// Metadata kinds asked for with instrument-info requests and their follow-ups; the futures
        /// path asks only for Instrument, Commodity and Prefix.
        /// </summary>
        private const ReturnMetadataFor InstrummentRequestReturnMetadataFor = ReturnMetadataFor.Instrument |
                                                                              ReturnMetadataFor.Gateway |
                                                                              ReturnMetadataFor.Prefix |
                                                                              ReturnMetadataFor.Commodity |
                                                                              ReturnMetadataFor.Exchange |
                                                                              ReturnMetadataFor.Calendar |
                                                                              ReturnMetadataFor.Pit |
                                                                              ReturnMetadataFor.Currency |
                                                                              ReturnMetadataFor.Cabinet |
                                                                              ReturnMetadataFor.Country |
                                                                              ReturnMetadataFor.LiquidityBand;

        /// <summary>
        /// Futures requests that asked for updates, keyed by request id; a later request with the
        /// same id replaces the earlier entry.
        /// </summary>
        private readonly ConcurrentDictionary<int, FuturesContractInfoRequest> _activeFuturesContractInfoRequests;

        /// <summary>
        /// Instrument-info requests that asked for updates, keyed by request id; only these receive
        /// metadata updates and are resent after failover.
        /// </summary>
        private readonly ConcurrentDictionary<int, InstrumentInfoRequest> _activeInstrumentInfoRequests;
        private readonly IImsDataAccess _imsDataAccess;
        private readonly MetadataCache _metadataCache;
        private readonly BatchInstrumentResolutionRequestAggregator _requestAggregator;
        /// <summary>
        /// Holds subscription counts per symbol and request parameters; it decides whether a cached
        /// symbol must still be sent for subscription and whether an unsubscribe must reach the
        /// server.
        /// </summary>
        private readonly SubscriptionCounter _subscriptionCounter;

        /// <summary>
        /// Subscribe must be called afterwards before metadata updates or failover events reach
        /// this instance.
        /// </summary>
        public InstrumentManager(IImsDataAccess imsDataAccess, MetadataCache metadataCache,
                                 BatchInstrumentResolutionRequestAggregator requestAggregator)
        {
            // Each dependency is checked by EnsureArgumentNotNull before any field is set.
            _imsDataAccess = QUAREVIAUtils.EnsureArgumentNotNull(imsDataAccess, "imsDataAccess");
            _metadataCache = QUAREVIAUtils.EnsureArgumentNotNull(metadataCache, "metadataCache");
            _requestAggregator = QUAREVIAUtils.EnsureArgumentNotNull(requestAggregator, "requestAggregator");

            _activeInstrumentInfoRequests = new ConcurrentDictionary<int, InstrumentInfoRequest>();
            _activeFuturesContractInfoRequests = new ConcurrentDictionary<int, FuturesContractInfoRequest>();

            _subscriptionCounter = new SubscriptionCounter();
        }

        #region Public interface

        /// <summary>
        /// Returns the request at once; it may already be filled from the cache, otherwise
        /// onInstrumentInfoResponse fills it when the server answers.
        /// </summary>
        public InstrumentInfoRequest GetInstrumentInfo(int requestId, string[] instrumentList,
                                                       InstrumentInfoRequestParams requestParams)
        {
            InstrumentInfoRequest request;
            // Only update-seeking requests are tracked and get the unsubscribe callback; the
            // others get null and are never seen by onMetadataUpdate or onFailover.
            if (requestParams.NeedUpdates)
            {
                request = new InstrumentInfoRequest(requestId, instrumentList, requestParams, unsubscribe);
                // Registered before the send so the request is already visible to metadata updates
                // and failover while its response is outstanding.
                _activeInstrumentInfoRequests[requestId] = request;
            }
            else
            {
                request = new InstrumentInfoRequest(requestId, instrumentList, requestParams, null);
            }

            Log.Debug("InstrumentInfo request received: {0}", request);

            // Runs the cache lookup synchronously; any server round trip completes later through
            // the aggregator callback.
            sendInstrumentInfoRequest(request);

            return request;
        }

        /// <summary>
        /// Same flow as GetInstrumentInfo but for futures, with results built by
        /// createFuturesContractInfo and answered by onFuturesContractResolutionResponse.
        /// </summary>
        public IFuturesContractInfoRequest GetFuturesContractInfo(int requestId, string[] futuresList,
                                                                  InstrumentInfoRequestParams requestParams)
        {
            FuturesContractInfoRequest request;
            if (requestParams.NeedUpdates)
            {
                // The method group unsubscribe binds to the FuturesContractInfoRequest overload
                // through the constructor's delegate type.
                request = new FuturesContractInfoRequest(requestId, futuresList, requestParams, unsubscribe);
                _activeFuturesContractInfoRequests[requestId] = request;
            }
            else
            {
                request = new FuturesContractInfoRequest(requestId, futuresList, requestParams, null);
            }

            Log.Debug("FuturesContractInfo request received: {0}", request);

            sendFuturesInfoRequest(request);

            return request;
        }

        /// <summary>
        /// Attaches the handlers for pushed metadata and connection changes; calling it twice would
        /// attach each handler twice.
        /// </summary>
        public void Subscribe()
        {
            _imsDataAccess.MetadataUpdate += onMetadataUpdate;
            _imsDataAccess.OnFailover += onFailover;
        }

        /// <summary>
        /// Detaches both handlers; active requests stay in the dictionaries but no longer receive
        /// updates or failover resends.
        /// </summary>
        public void Unsubscribe()
        {
            _imsDataAccess.MetadataUpdate -= onMetadataUpdate;
            _imsDataAccess.OnFailover -= onFailover;
        }

        #endregion

        #region Private members

        /// <summary>
        /// Builds the server items for one request: every symbol in symbolsWithoutData, plus cached
        /// symbols that need updates but for which AddSubscriptionIfExists returns false. Example:
        /// symbols A, B, C with B missing and NeedUpdates set; if the counter accepts A but not C,
        /// the result holds items for B and C.
        /// </summary>
        private IList<ResolutionRequestItem> prepareResolutionRequestItems(
            IEnumerable<string> symbols, ICollection<string> symbolsWithoutData, InstrumentInfoRequestParams requestParams)
        {
            List<ResolutionRequestItem> requestedItems = new List<ResolutionRequestItem>();

            // Symbols the cache answered with a failed resolution are not in symbolsWithoutData,
            // so with NeedUpdates they can still be sent here for subscription.
            foreach (string symbol in symbols)
            {
                // wasHandled is true when a symbol answered from the cache still needs a subscription.
                bool wasHandled = !symbolsWithoutData.Contains(symbol) && requestParams.NeedUpdates && !_subscriptionCounter.AddSubscriptionIfExists(symbol, requestParams);
                // Missing symbols are always requested; their subscription is counted later by
                // updateSubscriptions when the response confirms it.
                if (symbolsWithoutData.Contains(symbol) || wasHandled)
                {
                    var requestItem = makeRequestItem(symbol, requestParams);
                    requestedItems.Add(requestItem);
                }
            }

            return requestedItems;
        }

        /// <summary>
        /// Converts caller parameters into one server item; the request's Type value is cast
        /// directly to SymbolType, so both enums must keep matching numeric values.
        /// </summary>
        private static ResolutionRequestItem makeRequestItem(string proposedSymbol, InstrumentInfoRequestParams requestParams)
        {
            var resolutionMode = MetadataConverter.Convert(requestParams.Mode);
            // Only update-seeking requests ask for a MarketByOrder subscription;
            // updateSubscriptions counts only items sent at that level.
            var subscriptionLevel = requestParams.NeedUpdates ? SubscriptionLevel.MarketByOrder : SubscriptionLevel.None;
            var requestItem = new ResolutionRequestItem(proposedSymbol, (SymbolType)requestParams.Type, resolutionMode, FAKE_UNDERLYING_PRICE,
                                            subscriptionLevel, requestParams.DialectCode, requestParams.ResolveDeadInstrument,
                                            requestParams.PreferredCountries, requestParams.PreferredTypes);
            return requestItem;
        }

        /// <summary>
        /// Callback for the first server reply to an instrument-info request; on failure nothing is
        /// delivered or cached here.
        /// </summary>
        private void onInstrumentInfoResponse(InstrumentInfoRequest request, BatchInstrumentResolutionResponse response,
                                              string errorDescription)
        {
            // Stamped before the success check so the receive time is recorded even for failed
            // replies.
            request.SetResponseReceivedTime();

            bool requestIsSuccessful = MetadataUtils.CheckRequestSuccess(request, response, errorDescription);
            if (requestIsSuccessful)
            {
                Log.Info($"[InstrumentManager.onInstrumentInfoResponse] Request resolved: {request}.");

                // Also writes successful resolutions and the returned metadata into the cache as a
                // side effect.
                var cachedData = makeInstrumentRequestItems(response, request.Params);
                // The server results are delivered with OnResponse; cache hits were already handed
                // over earlier through SetCachedData in updateInstrumentInfoRequestFromCache.
                request.OnResponse(cachedData);

                // Run after delivery, so the subscription count changes only once the response has
                // been applied.
                updateSubscriptions(response, request.Params);
            }
        }

        /// <summary>
        /// Callback for re-resolutions started by updateInstrumentInfoRequest; it delivers through
        /// Update, leaves the timestamps untouched and does not call updateSubscriptions.
        /// </summary>
        private void onInstrumentInfoFollowUpResponse(InstrumentInfoRequest request, BatchInstrumentResolutionResponse response,
                                                      string errorDescription)
        {
            bool requestIsSuccessful = MetadataUtils.CheckRequestSuccess(request, response, errorDescription);
            if (requestIsSuccessful)
            {
                Log.Info($"[InstrumentManager.onInstrumentInfoFollowUpResponse] Request resolved: {request}.");

                var data = makeInstrumentRequestItems(response, request.Params);
                request.Update(data);
            }
        }

        /// <summary>
        /// Converts each response item into a request item and updates the cache; the returned list
        /// may be shorter than ResponseItems because items with null metadata or a conversion error
        /// are skipped.
        /// </summary>
        private IEnumerable<SymbolResolutionRequestState<DotNetComponentsLib.InstrumentInfo>.Item>
            makeInstrumentRequestItems(BatchInstrumentResolutionResponse response, InstrumentInfoRequestParams requestParams)
        {
            const string methodSignature = "[InstrumentManager.makeInstrumentRequestItems] ";
            var items = new List<SymbolResolutionRequestState<DotNetComponentsLib.InstrumentInfo>.Item>(response.ResponseItems.Count);
            foreach (ResolutionResponseItem responseItem in response.ResponseItems)
            {
                // A successful resolution needs the batch metadata to build an InstrumentInfo;
                // without it the symbol is dropped with a warning.
                if (responseItem.ResolutionErrorLevel == InstrumentResolutionErrorLevel.None)
                {
                    if (response.Metadata == null)
                    {
                        Log.Warn(methodSignature + "Null metadata received for proposed symbol {0}.",
                            responseItem.RequestItem.ProposedSymbol);
                        continue;
                    }
                    InstrumentInfo instrumentInfo;
                    IInstrumentMetadata instrumentMetadata;
                    try
                    {
                        Log.Debug(methodSignature + "response item: {0}.", responseItem);
                        // A request type of 0 with a dialect code that differs between request and
                        // reply means the server resolved through another dialect; this is only
                        // logged and the result is still used.
                        if (requestParams.Type == 0 &&
                            responseItem.DialectCode != responseItem.RequestItem.DialectCode)
                        {
                            Log.Warn(methodSignature + "dialect resolution fallback: {0}.",
                                     responseItem);
                        }

                        // If the id is missing from the returned instruments or the conversion
                        // fails, the catch below logs and skips just this symbol.
                        instrumentMetadata = response.Metadata.Instruments[responseItem.InstrumentId];
                        instrumentInfo = MetadataConverter.CreateInstrumentInfo(responseItem.InstrumentId, response.Metadata,
                                                                                requestParams);

                        var itemFlags = responseItem.ResponseFlags;
                        items.Add(new SymbolResolutionRequestState<DotNetComponentsLib.InstrumentInfo>.Item(responseItem.RequestItem.ProposedSymbol, instrumentMetadata, instrumentInfo, itemFlags));
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, methodSignature + "ProposedSymbol: {0}", responseItem.RequestItem.ProposedSymbol);
                        continue;
                    }

                    // Only a Success result is remembered as a positive resolution, so later
                    // requests with the same symbol and parameters are answered from the cache.
                    if (instrumentInfo.ResolutionResult == InstrumentResolutionResult.Success)
                    {
                        _metadataCache.SetInstrumentResolution(responseItem.RequestItem.ProposedSymbol, requestParams,
                                                              new MetadataCache.InstrumentResolution(instrumentMetadata.InstrumentId, responseItem.ResponseFlags));
                        // Adds the extra alias keys for dialect requests; see cacheInstrumentId.
                        cacheInstrumentId(responseItem.RequestItem.ProposedSymbol, requestParams, instrumentMetadata);
                    }

                    Log.Debug(methodSignature + "Symbol {0} is resolved: {1}.", responseItem.RequestItem.ProposedSymbol, instrumentMetadata);
                }
                else
                {
                    // Errors other than InvalidSymbol are reported as UnexpectedError.
                    Log.Error(methodSignature + "Symbol {0} is not resolved: {1}.", responseItem.RequestItem.ProposedSymbol,
                              responseItem.ResolutionErrorLevel);
                    InstrumentResolutionResult status = responseItem.ResolutionErrorLevel == InstrumentResolutionErrorLevel.InvalidSymbol
                                                            ? InstrumentResolutionResult.InvalidSymbol
                                                            : InstrumentResolutionResult.UnexpectedError;
                    var info = MetadataConverter.CreateInvalidInstrumentInfo(status);
                    var item = new SymbolResolutionRequestState<DotNetComponentsLib.InstrumentInfo>.Item(responseItem.RequestItem.ProposedSymbol, info);
                    items.Add(item);


                    // Only InvalidSymbol is cached as a negative resolution, so other errors are
                    // retried the next time the symbol is requested.
                    if (responseItem.ResolutionErrorLevel == InstrumentResolutionErrorLevel.InvalidSymbol)
                    {
                        _metadataCache.SetInstrumentResolution(responseItem.RequestItem.ProposedSymbol, requestParams,
                                                              new MetadataCache.InstrumentResolution(InstrumentResolutionResult.InvalidSymbol));
                    }
                }
            }

            // The batch metadata is merged after the loop, so it reaches the cache even when every
            // item failed.
            if (response.Metadata != null)
            {
                _metadataCache.SetInstruments(response.Metadata.Instruments);
                _metadataCache.SetCommodities(response.Metadata.Commodities);
                _metadataCache.SetCurrencies(response.Metadata.Currencies);
                _metadataCache.SetPrefixes(response.Metadata.PrefixMetadatas);
                _metadataCache.SetLiquidityBands(response.Metadata.LiquidityBands);
            }

            return items;
        }

        /// <summary>
        /// Futures counterpart of onInstrumentInfoResponse; results are built from the response's
        /// own metadata rather than the cache.
        /// </summary>
        private void onFuturesContractResolutionResponse(FuturesContractInfoRequest request, BatchInstrumentResolutionResponse response,
                                                         string errorDescription)
        {
            request.SetResponseReceivedTime();

            bool requestIsSuccessful = MetadataUtils.CheckRequestSuccess(request, response, errorDescription);
            // A failed reply is left to CheckRequestSuccess; no items are delivered and no
            // subscriptions are counted.
            if (!requestIsSuccessful)
            {
                return;
            }
            Log.Info("[InstrumentManager.onFuturesContractResolutionResponse] Request resolved: {0}.", request);

            var responseItems = new List<SymbolResolutionRequestState<FuturesContractInfo>.Item>();
            foreach (ResolutionResponseItem responseItem in response.ResponseItems)
            {
                IInstrumentMetadata instrumentMetadata;
                if (responseItem.ResolutionErrorLevel == InstrumentResolutionErrorLevel.None)
                {
                    FuturesContractInfo futureContractInfo;
                    try
                    {
                        Log.Debug("[InstrumentManager.onFuturesContractResolutionResponse] response item: {0}.",
                                  responseItem);
                        // Any lookup or conversion error in this block is caught below, logged
                        // with the exception message, and only this symbol is skipped.
                        instrumentMetadata = response.GetInstrument(responseItem.InstrumentId);
                        ICommodityMetadata commodityMetadata = response.Metadata.Commodities[instrumentMetadata.CommodityId];
                        // Deliverable bonds and strategy legs are looked up only in
                        // response.Metadata, so ones absent from this batch are logged and left
                        // out.
                        futureContractInfo = createFuturesContractInfo(instrumentMetadata, response.Metadata);
                        responseItems.Add(new SymbolResolutionRequestState<FuturesContractInfo>.Item(responseItem.RequestItem.ProposedSymbol,
                                                                                                   instrumentMetadata,
                                                                                                   futureContractInfo,
                                                                                                   ResolutionResponseFlags.None));
                    }
                    catch (Exception ex)
                    {
                        Log.Error("[InstrumentManager.onFuturesContractResolutionResponse] ProposedSymbol: {0}. {1}",
                                  responseItem.RequestItem.ProposedSymbol, ex.Message);
                        continue;
                    }

                    // Only the instrument id is cached here, not a full resolution with flags;
                    // unresolved futures symbols get no negative cache entry.
                    if (futureContractInfo.ResolutionResult == InstrumentResolutionResult.Success)
                    {
                        _metadataCache.SetInstrumentId(responseItem.RequestItem.ProposedSymbol,
                                                      request.Params, instrumentMetadata.InstrumentId);
                    }

                    Log.Debug("[InstrumentManager.onFuturesContractResolutionResponse] Symbol {0} is resolved: {1}.",
                              responseItem.RequestItem.ProposedSymbol, instrumentMetadata);
                }
                else
                {
                    Log.Error("[InstrumentManager.onFuturesContractResolutionResponse] Symbol {0} is not resolved: {1}.",
                              responseItem.RequestItem.ProposedSymbol, responseItem.ResolutionErrorLevel);
                    InstrumentResolutionResult status = responseItem.ResolutionErrorLevel == InstrumentResolutionErrorLevel.InvalidSymbol
                                                            ? InstrumentResolutionResult.InvalidSymbol
                                                            : InstrumentResolutionResult.UnexpectedError;
                    var futureContractInfo = MetadataConverter.CreateInvalidFuturesContracInfo(status);
                    responseItems.Add(new SymbolResolutionRequestState<FuturesContractInfo>.Item(responseItem.RequestItem.ProposedSymbol,
                                                                                               futureContractInfo));
                }
            }

            // Metadata is merged before OnResponse so anything reacting to the response already
            // finds these entries in the cache.
            if (response.Metadata != null)
            {
                _metadataCache.SetInstruments(response.Metadata.Instruments);
                _metadataCache.SetCommodities(response.Metadata.Commodities);
                _metadataCache.SetCurrencies(response.Metadata.Currencies);
                _metadataCache.SetPrefixes(response.Metadata.PrefixMetadatas);
                _metadataCache.SetLiquidityBands(response.Metadata.LiquidityBands);
            }

            request.OnResponse(responseItems);

            // Counts subscriptions only for items that were sent at MarketByOrder and reported no
            // subscription error.
            updateSubscriptions(response, request.Params);
        }

        /// <summary>
        /// Handles pushed metadata: the update is merged into the cache first because
        /// updateInstrumentInfoRequest rebuilds items from cache lookups, which must already see
        /// the new values.
        /// </summary>
        private void onMetadataUpdate(object sender, DataEventArgs<MetadataUpdate> args)
        {
            const string methodSignature = "[InstrumentManager.onMetadataUpdate] ";

            Log.Debug(methodSignature + ": {0}.", args.Data);

            _metadataCache.SetInstruments(args.Data.NewMetadata.Instruments);
            _metadataCache.SetCommodities(args.Data.NewMetadata.Commodities);
            _metadataCache.SetCurrencies(args.Data.NewMetadata.Currencies);
            _metadataCache.SetPrefixes(args.Data.NewMetadata.PrefixMetadatas);
            _metadataCache.SetLiquidityBands(args.Data.NewMetadata.LiquidityBands);

            updateInstrumentInfoRequest(args, methodSignature);
            // Futures requests are refreshed from the update's own container rather than from the
            // cache.
            updateFuturesContractInfoRequest(args);
        }

        /// <summary>
        /// For each active instrument-info request, rebuilds every item whose instrument,
        /// commodity, prefix, currency or liquidity band appears in the update, delivers the
        /// changed items, and re-resolves items that need a follow-up request.
        /// </summary>
        private void updateInstrumentInfoRequest(DataEventArgs<MetadataUpdate> args, string methodSignature)
        {
            using (IEnumerator<InstrumentInfoRequest> enumerator = _activeInstrumentInfoRequests.Values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // Each request gets its own lists, so one Update call and at most one
                    // follow-up batch are made per request.
                    InstrumentInfoRequest request = enumerator.Current;
                    List<ResolutionRequestItem> resolutionItemsList = new List<ResolutionRequestItem>();
                    List<SymbolResolutionRequestState<DotNetComponentsLib.InstrumentInfo>.Item> data = new List<SymbolResolutionRequestState<DotNetComponentsLib.InstrumentInfo>.Item>();

                    foreach (SymbolResolutionRequestState<DotNetComponentsLib.InstrumentInfo>.Item item in request.Items)
                    {
                        // Items that never resolved have no instrument and cannot be matched
                        // against the update.
                        if (item.Instrument == null)
                        {
                            continue;
                        }

                        // The current instrument is read from the cache, which already holds the
                        // merged update, not from the stored item.
                        _metadataCache.TryGetInstrument(item.Instrument.InstrumentId, out IInstrumentMetadata instrumentMetadata);
                        if (instrumentMetadata == null)
                        {
                            Log.Warn(methodSignature + $"No instrument in cache: {item.Instrument.FullName}.");
                            continue;
                        }

                        _metadataCache.TryGetCommodity(instrumentMetadata.CommodityId, out ICommodityMetadata commodityMetadata);
                        if (commodityMetadata == null)
                        {
                            Log.Warn(methodSignature + $"No commodity in cache: {instrumentMetadata.CommodityId}.");
                            continue;
                        }
                        // The band id may come from the commodity when the instrument has none;
                        // see getLiquidityBandId.
                        short liquidityBandId = getLiquidityBandId(instrumentMetadata, commodityMetadata);
                        // Any one of the five keys being present in the update marks the item as
                        // changed; items with no matching key are not re-delivered.
                        if ((args.Data.NewMetadata.Instruments.ContainsKey(instrumentMetadata.InstrumentId)
                                || args.Data.NewMetadata.Commodities.ContainsKey(instrumentMetadata.CommodityId)
                                || args.Data.NewMetadata.PrefixMetadatas.ContainsKey(instrumentMetadata.SymbolPrefixId)
                                || args.Data.NewMetadata.Currencies.ContainsKey(commodityMetadata.CurrencyId))
                            || args.Data.NewMetadata.LiquidityBands.ContainsKey(liquidityBandId))
                        {
                            Log.Debug(methodSignature + $"Update item: {item.ProposedSymbol}({item.ResponseFlags}) "
                                            + $"old: {item.Instrument.FullName}({item.Instrument.RelativeOrder}) "
                                            + $"new: {instrumentMetadata.FullName}({instrumentMetadata.RelativeOrder}).");

                            // These lookups are not checked, so a missing prefix, currency or band
                            // is passed on as null to the converter.
                            _metadataCache.TryGetPrefix(instrumentMetadata.SymbolPrefixId, out PrefixMetadata prefix);
                            _metadataCache.TryGetCurrency(commodityMetadata.CurrencyId, out ICurrencyMetadata currency);
                            _metadataCache.TryGetLiquidityBand(liquidityBandId, out LiquidityBandMetadata liquidityBand);
                            InstrumentInfo info = MetadataConverter.CreateInstrumentInfo(
                                                        instrumentMetadata, commodityMetadata, prefix, currency, liquidityBand,
                                                        _metadataCache.TryGetInstrument, request.Params);

                            // The item's existing response flags are carried over into the rebuilt
                            // item.
                            data.Add(new SymbolResolutionRequestState<DotNetComponentsLib.InstrumentInfo>.Item(item.ProposedSymbol, instrumentMetadata, info, item.ResponseFlags));
                            // When NeedFollowUpRequest returns true, the cached resolution is
                            // dropped so the symbol is looked up again rather than served from the
                            // old cache entry.
                            if (item.NeedFollowUpRequest(instrumentMetadata))
                            {
                                Log.Info(methodSignature + "Re-request rolled symbol: " + item.ProposedSymbol);
                                _metadataCache.RemoveInstrumentResolution(item.ProposedSymbol, request.Params);
                                // The follow-up item uses the request's own parameters, so it
                                // again asks for MarketByOrder, since only update-seeking requests
                                // are tracked here.
                                resolutionItemsList.Add(makeRequestItem(item.ProposedSymbol, request.Params));
                            }
                        }
                    }
                    // Requests with no affected item get no Update call.
                    if (data.Count > 0)
                    {
                        request.Update(data);
                    }

                    if (resolutionItemsList.Count > 0)
                    {
                        // The lambda captures this request, so the follow-up reply is delivered to
                        // the request that triggered it.
                        _requestAggregator.RequestInstruments(
                            new BatchInstrumentResolutionRequest(resolutionItemsList, InstrummentRequestReturnMetadataFor, false),
                            (response, error) => onInstrumentInfoFollowUpResponse(request, response, error));
                    }
                }
            }
        }

        /// <summary>
        /// Only instruments present in the update refresh a futures item; changes to commodities or
        /// other metadata alone do not.
        /// </summary>
        private void updateFuturesContractInfoRequest(DataEventArgs<MetadataUpdate> args)
        {
            foreach (FuturesContractInfoRequest request in _activeFuturesContractInfoRequests.Values)
            {
                List<SymbolResolutionRequestState<FuturesContractInfo>.Item> data = new List<SymbolResolutionRequestState<FuturesContractInfo>.Item>();

                foreach (SymbolResolutionRequestState<FuturesContractInfo>.Item item in request.Items)
                {
                    // The new instrument is taken from the update, and its bonds and legs are
                    // looked up only there too, so ones outside this update are logged and left
                    // out.
                    if (item.Instrument != null && args.Data.NewMetadata.Instruments.TryGetValue(item.Instrument.InstrumentId,
                                                                                               out IInstrumentMetadata instrumentMetadata))
                    {
                        FuturesContractInfo info = createFuturesContractInfo(instrumentMetadata, args.Data.NewMetadata);
                        data.Add(new SymbolResolutionRequestState<FuturesContractInfo>.Item(item.ProposedSymbol, instrumentMetadata, info, ResolutionResponseFlags.None));
                    }
                }

                if (data.Count > 0)
                {
                    request.Update(data);
                }
            }
        }

        /// <summary>
        /// Callback for unsubscribe batches; it only logs and changes no state.
        /// </summary>
        private static void onUnsubscriptionResponse(BatchInstrumentResolutionResponse response, string errorDescription)
        {
            // A null response is logged with the error text, or with a placeholder when that text
            // is null or empty.
            if (response == null)
            {
                Log.Error("[InstrumentManager.onUnsubscriptionResponse] No response: {0}.",
                          string.IsNullOrEmpty(errorDescription)
                              ? "Empty error description"
                              : errorDescription);
                return;
            }
            // Only subscription errors are reported; the per-item resolution outcome is not
            // checked here.
            foreach (ResolutionResponseItem item in response.ResponseItems)
            {
                if (item.SubscriptionErrorLevel != SubscriptionErrorLevel.None)
                {
                    Log.Error("[InstrumentManager.onUnsubscriptionResponse] Error happened during unsubscription from symbol {0}: {1}.",
                              item.RequestItem.ProposedSymbol, item.SubscriptionErrorLevel);
                }
            }
        }

        /// <summary>
        /// Fills the request with every answer the cache can give and returns the symbols that must
        /// be sent to the server.
        /// </summary>
        private IList<string> updateInstrumentInfoRequestFromCache(InstrumentInfoRequest request)
        {
            var newItems = new List<SymbolResolutionRequestState<DotNetComponentsLib.InstrumentInfo>.Item>();
            var rspItems = new List<string>();

            foreach (string proposedSymbol in request.Symbols)
            {
                // No cached resolution at all means the symbol goes to the server.
                if (!_metadataCache.TryGetInstrumentResolution(proposedSymbol, request.Params, out MetadataCache.InstrumentResolution resolution))
                {
                    Log.Debug("[InstrumentManager.updateInstrumentInfoRequestFromCache] '" + proposedSymbol + "' not found in cache.");
                    rspItems.Add(proposedSymbol);
                    continue;
                }

                // A cached failure, such as InvalidSymbol stored by makeInstrumentRequestItems, is
                // answered as an invalid item without asking the server.
                if (resolution.Status != InstrumentResolutionResult.Success)
                {
                    var info = MetadataConverter.CreateInvalidInstrumentInfo(resolution.Status);
                    var requestItem = new SymbolResolutionRequestState<DotNetComponentsLib.InstrumentInfo>.Item(proposedSymbol, info);
                    newItems.Add(requestItem);
                    continue;
                }

                // A positive resolution whose metadata is incomplete falls back to a server
                // request; each missing piece below is logged as an error because these entries
                // are expected to be present in the cache.
                if (!_metadataCache.TryGetInstrument(resolution.InstrumentId, out IInstrumentMetadata instrumentMetadata))
                {
                    rspItems.Add(proposedSymbol);
                    Log.Error("[InstrumentManager.updateInstrumentInfoRequestFromCache] InstrumentMetadata for instrumentId={0} should exist in cache.",
                              resolution.InstrumentId);
                    continue;
                }
                if (!_metadataCache.TryGetCommodity(instrumentMetadata.CommodityId, out ICommodityMetadata commodityMetadata))
                {
                    rspItems.Add(proposedSymbol);
                    Log.Error("[InstrumentManager.updateInstrumentInfoRequestFromCache] CommodityMetadata for instrumentId={0} should exist in cache.",
                              resolution.InstrumentId);
                    continue;
                }

                if (!_metadataCache.TryGetPrefix(instrumentMetadata.SymbolPrefixId, out PrefixMetadata prefixMetadata))
                {
                    rspItems.Add(proposedSymbol);
                    Log.Error("[InstrumentManager.updateInstrumentInfoRequestFromCache] PrefixMetadata for instrumentId={0} should exist in cache.",
                              resolution.InstrumentId);
                    continue;
                }

                // short.MinValue means no band; when both instrument and commodity carry it, the
                // band lookup is skipped and a null band is used.
                var liquidityBandId = getLiquidityBandId(instrumentMetadata, commodityMetadata);
                LiquidityBandMetadata liquidityBand = null;
                if (liquidityBandId != short.MinValue &&
                     !_metadataCache.TryGetLiquidityBand(liquidityBandId, out liquidityBand))
                {
                    rspItems.Add(proposedSymbol);
                    Log.Error("[InstrumentManager.updateInstrumentInfoRequestFromCache] " +
                              $"LiquidityBandMetadata for instrumentId={resolution.InstrumentId} should exist in cache.");
                    continue;
                }

                // Currency is looked up but never required; a missing one is passed on as null.
                _metadataCache.TryGetCurrency(commodityMetadata.CurrencyId, out ICurrencyMetadata currencyID);
                InstrumentInfo instrumentInfo = MetadataConverter.CreateInstrumentInfo(
                                instrumentMetadata, commodityMetadata, prefixMetadata, currencyID, liquidityBand,
                                _metadataCache.TryGetInstrument, request.Params);

                newItems.Add(new SymbolResolutionRequestState<DotNetComponentsLib.InstrumentInfo>.Item(proposedSymbol, instrumentMetadata, instrumentInfo, resolution.ResponseFlags));
            }

            // Cache hits are delivered through SetCachedData here, before any server request for
            // the remaining symbols is sent.
            request.SetCachedData(newItems);
            return rspItems;
        }

        /// <summary>
        /// Futures counterpart of updateInstrumentInfoRequestFromCache; a hit needs a cached
        /// resolution and the instrument for its id, and anything else goes to the server.
        /// </summary>
        private IList<string> updateFuturesContractInfoRequestFromCache(FuturesContractInfoRequest request)
        {
            var newItems = new List<SymbolResolutionRequestState<FuturesContractInfo>.Item>();
            var rspItems = new List<string>();

            foreach (string proposedSymbol in request.Symbols)
            {
                if (_metadataCache.TryGetInstrumentResolution(proposedSymbol, request.Params, out MetadataCache.InstrumentResolution resolution)
                    && _metadataCache.TryGetInstrument(resolution.InstrumentId, out IInstrumentMetadata instrumentMetadata))
                {
                    // Without a metadata container, bonds and legs are looked up in the cache.
                    var futureContractInfo = createFuturesContractInfo(instrumentMetadata);
                    newItems.Add(new SymbolResolutionRequestState<FuturesContractInfo>.Item(proposedSymbol, instrumentMetadata, futureContractInfo, ResolutionResponseFlags.None));
                }
                else
                {
                    rspItems.Add(proposedSymbol);
                }
            }

            request.SetCachedData(newItems);
            return rspItems;
        }

        /// <summary>
        /// Counts confirmed MarketByOrder subscriptions so later requests for the same symbol and
        /// parameters can rely on the counter instead of subscribing again.
        /// </summary>
        private void updateSubscriptions(BatchInstrumentResolutionResponse response, InstrumentInfoRequestParams requestParams)
        {
            foreach (ResolutionResponseItem responseItem in response.ResponseItems)
            {
                // Items requested at level None or with a subscription error are not counted.
                if (responseItem.SubscriptionErrorLevel == SubscriptionErrorLevel.None
                    && responseItem.RequestItem.SubscriptionLevel == SubscriptionLevel.MarketByOrder)
                {
                    _subscriptionCounter.AddSubscription(responseItem.RequestItem.ProposedSymbol, requestParams);
                }

                if (responseItem.SubscriptionErrorLevel != SubscriptionErrorLevel.None)
                {
                    Log.Error("[InstrumentManager.updateSubscriptions] Error happened during subscription to symbol {0}: {1}.",
                              responseItem.RequestItem.ProposedSymbol, responseItem.SubscriptionErrorLevel);
                }
            }
        }

        /// <summary>
        /// Callback handed to update-seeking instrument requests; removal stops updates and
        /// failover resends, and the symbols' subscription counts are then released.
        /// </summary>
        private void unsubscribe(InstrumentInfoRequest request)
        {
            InstrumentInfoRequest removedRequest;
            // TryRemove tolerates a request id that is no longer present.
            _activeInstrumentInfoRequests.TryRemove(request.RequestId, out removedRequest);

            // Every symbol of the request is passed on, including ones answered from the cache.
            unsubscribeFromSymbols(request.Symbols, request.Params);
        }

        private void unsubscribe(FuturesContractInfoRequest request)
        {
            FuturesContractInfoRequest removedRequest;
            _activeFuturesContractInfoRequests.TryRemove(request.RequestId, out removedRequest);

            unsubscribeFromSymbols(request.Symbols, request.Params);
        }

        /// <summary>
        /// Sends server unsubscribes only for symbols where RemoveSubscription returns true; the
        /// others keep their subscription.
        /// </summary>
        private void unsubscribeFromSymbols(IEnumerable<string> symbols, InstrumentInfoRequestParams requestParams)
        {
            var symbolsToUnsubscribe = new List<string>();

            foreach (string symbol in symbols)
            {
                if (_subscriptionCounter.RemoveSubscription(symbol, requestParams))
                {
                    symbolsToUnsubscribe.Add(symbol);
                }
            }

            unsubscribeFromUpdates(symbolsToUnsubscribe, requestParams);
        }

        /// <summary>
        /// Builds one Unsubscribe item per symbol, with the same resolution parameters used for the
        /// subscription, and sends them in a single batch.
        /// </summary>
        private void unsubscribeFromUpdates(ICollection<string> symbols, InstrumentInfoRequestParams requestParams)
        {
            // Nothing is sent when no symbol needs a server-side unsubscribe.
            if (symbols.Count == 0)
            {
                return;
            }

            var resolutionItemsList = new List<ResolutionRequestItem>(symbols.Count);

            foreach (string symbol in symbols)
            {
                var resolutionMode = MetadataConverter.Convert(requestParams.Mode);
                resolutionItemsList.Add(new ResolutionRequestItem(symbol, (SymbolType)requestParams.Type, resolutionMode, FAKE_UNDERLYING_PRICE,
                                                              SubscriptionLevel.Unsubscribe, requestParams.DialectCode, requestParams.ResolveDeadInstrument,
                                                              requestParams.PreferredCountries, requestParams.PreferredTypes));
            }

            // This batch uses the constructor without ReturnMetadataFor flags.
            _requestAggregator.RequestInstruments(new BatchInstrumentResolutionRequest(resolutionItemsList, false),
                                                 onUnsubscriptionResponse);
        }

        /// <summary>
        /// Cache first, then server: cache hits are delivered synchronously, and the remaining
        /// symbols plus any needed subscriptions go out in one batch.
        /// </summary>
        private void sendInstrumentInfoRequest(InstrumentInfoRequest request)
        {
            IList<string> missingData = updateInstrumentInfoRequestFromCache(request);
            IList<ResolutionRequestItem> resolutionItems = prepareResolutionRequestItems(request.Symbols, missingData, request.Params);
            // With nothing to send, timestamps are set here and the request is complete from cache
            // data alone.
            if (resolutionItems.Count == 0)
            {
                Log.Debug("[InstrumentManager.sendInstrumentInfoRequest] Requested data is in cache. Request: {0}.", request);
                request.SetUpTimestamps();
                return;
            }

            // The sent time is stamped before the send, so a reply cannot arrive before it is set.
            request.SetRequestSentTime();
            _requestAggregator.RequestInstruments(
                new BatchInstrumentResolutionRequest(resolutionItems, InstrummentRequestReturnMetadataFor, false),
                (response, error) => onInstrumentInfoResponse(request, response, error));
        }

        /// <summary>
        /// Same flow as sendInstrumentInfoRequest, but the response goes to
        /// onFuturesContractResolutionResponse.
        /// </summary>
        private void sendFuturesInfoRequest(FuturesContractInfoRequest request)
        {
            IList<string> missingData = updateFuturesContractInfoRequestFromCache(request);
            IList<ResolutionRequestItem> resolutionItems = prepareResolutionRequestItems(request.Symbols, missingData, request.Params);
            if (resolutionItems.Count == 0)
            {
                Log.Debug("[InstrumentManager.sendFuturesInfoRequest] Requested data is in cache. Request: {0}.", request);
                request.SetUpTimestamps();
                return;
            }

            request.SetRequestSentTime();

            // Futures resolution asks only for instrument, commodity and prefix metadata.
            const ReturnMetadataFor metadataReturnFlags = ReturnMetadataFor.Instrument
                                                        | ReturnMetadataFor.Commodity
                                                        | ReturnMetadataFor.Prefix;
            _requestAggregator.RequestInstruments(
                new BatchInstrumentResolutionRequest(resolutionItems, metadataReturnFlags, false),
                (response, error) => onFuturesContractResolutionResponse(request, response, error));
        }

        /// <summary>
        /// Acts only when the state becomes Connected; other states are logged and ignored.
        /// </summary>
        private void onFailover(object sender, DataEventArgs<UnicasterFailoverState> e)
        {
            Log.Info("[InstrumentManager.onFailover] Connection changed to {0}", e.Data);

            if (e.Data == UnicasterFailoverState.Connected)
            {
                // The counter is cleared before resending so counts from before the switch do not
                // stop cached symbols from being sent for subscription again.
                _subscriptionCounter.Reset();

                foreach (InstrumentInfoRequest request in _activeInstrumentInfoRequests.Values)
                {
                    // The receive time is cleared so the resend's reply is timed afresh; each
                    // request is then served again from cache and server.
                    request.ResetResponseReceivedTime();

                    sendInstrumentInfoRequest(request);
                }

                foreach (var request in _activeFuturesContractInfoRequests.Values)
                {
                    request.ResetResponseReceivedTime();

                    sendFuturesInfoRequest(request);
                }
            }
        }

        /// <summary>
        /// Builds futures info, adding deliverable bonds and strategy legs for future instruments;
        /// lookups go to the given container when one is passed and to the cache otherwise, through
        /// the local functions below.
        /// </summary>
        private FuturesContractInfo createFuturesContractInfo(IInstrumentMetadata instrumentMetadata, MetadataContainer metadata = null)
        {
            var boundDeliverableInfo = new List<KeyValuePairOfInstrument>();
            var strategyLegsInfo = new SortedList<int, KeyValuePair<StrategyMetadata, IInstrumentMetadata>>();

            // Instruments that are not futures get empty bond and leg lists.
            if (instrumentMetadata is Interfaces.IFutureInstrumentMetadata future)
            {
                foreach (int id in future.DeliverableBondKeys)
                {
                    if (!tryGetInstrument(id, out IInstrumentMetadata deliverableBondInstrument))
                    {
                        Log.Warn($"[InstrumentManager.createFuturesContractInfo] There is no instrument metadata for deliverable bond, InstrumentId = {id}.");
                        continue;
                    }

                    // int.MinValue is paired with a bond whose commodity cannot be found.
                    int exchangeId = tryGetCommodity(deliverableBondInstrument.CommodityId, out Interfaces.ICommodityMetadata commodity) ? 
                                                                commodity.ExchangeId : int.MinValue;

                    boundDeliverableInfo.Add(new KeyValuePairOfInstrument(deliverableBondInstrument, exchangeId));
                }
                // Legs whose instrument cannot be found are skipped with a warning.
                foreach (StrategyMetadata legStrategy in future.StrategyLegsList)
                {
                    if (!tryGetInstrument(legStrategy.LegInstrumentId, out IInstrumentMetadata instrumentMetadataLeg))
                    {
                        Log.Warn($"[InstrumentManager.createFuturesContractInfo] There is no instrument metadata for strategy leg, InstrumentId = {legStrategy.LegInstrumentId}.");
                        continue;
                    }

                    // Keyed by LegOrder, so Values come out in ascending leg order; for orders 2
                    // then 1 the converter gets leg 1 first. A repeated LegOrder makes
                    // SortedList.Add throw.
                    strategyLegsInfo.Add(legStrategy.LegOrder, new KeyValuePair<StrategyMetadata, IInstrumentMetadata>(legStrategy, instrumentMetadataLeg));
                }
            }

            return MetadataConverter.CreateFuturesContractInfo(instrumentMetadata, boundDeliverableInfo,
                                                               strategyLegsInfo.Values);


            // Local function declared after the return; it captures the metadata parameter to pick
            // between the container and the cache.
            bool tryGetInstrument(int id, out IInstrumentMetadata instrument)
            {
                if (metadata == null)
                {
                    return _metadataCache.TryGetInstrument(id, out instrument);
                }
                else
                {
                    return metadata.Instruments.TryGetValue(id, out instrument);
                }
            }

            // Same choice as tryGetInstrument, for commodities.
            bool tryGetCommodity(int id, out Interfaces.ICommodityMetadata commodity)
            {
                if (metadata == null)
                {
                    return _metadataCache.TryGetCommodity(id, out commodity);
                }
                else
                {
                    return metadata.Commodities.TryGetValue(id, out commodity);
                }
            }
        }

        /// <summary>
        /// Stores extra alias keys for a resolved instrument, only for requests with a non-zero
        /// dialect code and type 0.
        /// </summary>
        private void cacheInstrumentId(string proposedSymbol, InstrumentInfoRequestParams requestParams, IInstrumentMetadata instrument)
        {
            if (requestParams.DialectCode != 0 && requestParams.Type == 0)
            {
                // The instrument's display name in the requested dialect is cached as another key
                // when it differs from the proposed symbol.
                string dialectSymbol = instrument.GetDialectSymbolMetadata(requestParams.DialectCode)?.DisplayName;
                if (!string.IsNullOrEmpty(dialectSymbol) && dialectSymbol != proposedSymbol)
                {
                    _metadataCache.SetInstrumentId(dialectSymbol, requestParams, instrument.InstrumentId);
                }
                // The gateway instrument name is cached under the same parameters with Type set to
                // IIRT_Legacy.
                InstrumentInfoRequestParams gatewayParams = requestParams;
                gatewayParams.Type = InstrumentInfoRequestType.IIRT_Legacy;
                _metadataCache.SetInstrumentId(instrument.GatewayInstrumentName, gatewayParams, instrument.InstrumentId);
            }
        }

        /// <summary>
        /// Returns the instrument's own band, or the commodity's when the instrument holds the
        /// short.MinValue marker. Example: instrument short.MinValue and commodity 7 gives 7;
        /// instrument 3 gives 3.
        /// </summary>
        private static short getLiquidityBandId(IInstrumentMetadata instrument, ICommodityMetadata commodity)
        {
            return instrument.LiquidityBandId == short.MinValue
                    ? commodity.LiquidityBandId
                    : instrument.LiquidityBandId;
        }
        #endregion
    }
}
