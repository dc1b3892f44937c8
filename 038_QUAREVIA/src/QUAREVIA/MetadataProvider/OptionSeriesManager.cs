/*
 * Shares one server-side option series subscription per underlying among any number of client
 * requests. MakeRequest registers a request under the subscription for its underlying id, and only
 * the first request causes a subscribe call to the data access layer. Responses and list updates
 * arrive through the subscription, which rebuilds or patches its series dictionary and notifies
 * the callback of each attached request. When the last request resets its callback, the
 * subscription is dropped and an unsubscribe is sent. After a completed failover every live
 * subscription is requested again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata.Instrument;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using DotNetComponentsLib;
using MetadataContainer = QUAREVIA.Market.Domain.Metadata.Protocol.MetadataContainer;

namespace QUAREVIA.MetadataProvider
{
    internal sealed class OptionSeriesManager
    {
        /// <summary>
        /// The timeout is passed to every subscribe and unsubscribe call made through the data
        /// access layer.
        /// </summary>
        public OptionSeriesManager(IImsDataAccess imsDataAccess, TimeSpan requestExecutionTimeout)
        {
            _imsDataAccess = imsDataAccess;
            _requestExecutionTimeout = requestExecutionTimeout;
        }

        /// <summary>
        /// Without this, full-list updates and failover notifications never reach the
        /// subscriptions. Responses to the subscribe call still arrive through the callback passed
        /// with the request.
        /// </summary>
        public void Subscribe()
        {
            _imsDataAccess.OptionListMetadataUpdate += onOptionListMetadataUpdate;
            _imsDataAccess.OnFailover += onFailover;
        }

        public void Unsubscribe()
        {
            _imsDataAccess.OptionListMetadataUpdate -= onOptionListMetadataUpdate;
            _imsDataAccess.OnFailover -= onFailover;
        }

        /// <summary>
        /// Returns a request bound to the shared subscription for underlyingId. An id already
        /// present under that underlying throws InvalidOperationException. The same id under a
        /// different underlying is accepted, because ids are only checked within one subscription's
        /// dictionary.
        /// </summary>
        public DotNetComponentsLib.IOptionSeriesRequest MakeRequest(int requestId, int underlyingId)
        {
            var subscription = _subscriptions.GetOrAdd(underlyingId, key => new OptionSeriesSubscription());
            var request = new OptionSeriesRequest(requestId, subscription);
            if (!subscription.Requests.TryAdd(requestId, request))
            {
                throw new InvalidOperationException($"[{nameof(OptionSeriesManager)}.{nameof(MakeRequest)}] Request ID {requestId} already added.");
            }

            // A count above one means an earlier request already sent the subscribe, so nothing is
            // sent here. If the subscription already holds Data, IsReady is true and the response
            // time is stamped at once, so both timestamps of this request are nearly equal.
            if (subscription.Requests.Count > 1)
            {
                request.SetRequestSentTime();
                if (request.IsReady())
                {
                    request.SetResponseReceivedTime();
                }

                return request;
            }

            // Only the first request attaches the reset handler, so it is wired once per
            // subscription object.
            subscription.AllCallbacksReset += () => onCallbacksReset(underlyingId);
            // The sent time is stamped before sending, so it precedes the response time set in
            // OnResponse.
            request.SetRequestSentTime();
            requestOptionSeries(underlyingId, subscription);

            return request;
        }

        /// <summary>
        /// Subscribes to the full option list of the underlying and asks for country, exchange and
        /// symbol prefix metadata. The prefix entries are what makeOptionSeries reads for country
        /// code and symbol prefix. The subscription's OnResponse receives the result.
        /// </summary>
        private void requestOptionSeries(int underlyingId, OptionSeriesSubscription subscription)
        {
            QUAREVIA.Framework.Core.Utility.Log.Info($"[{nameof(OptionSeriesManager)}.{nameof(requestOptionSeries)}] Request option series for '{underlyingId}'");

            var request = new OptionListMetadataRequest(OptionSeriesListType.FullList, RequestActionType.Subscribe, underlyingId, false,
                ReturnMetadataFor.Country | ReturnMetadataFor.Exchange | ReturnMetadataFor.SymbolPrefix);
            _imsDataAccess.RequestOptionSeries(request, subscription.OnResponse, _requestExecutionTimeout);
        }

        /// <summary>
        /// Runs when the last request of a subscription resets its callback. The entry is removed
        /// before the unsubscribe is sent, so a later MakeRequest for the same underlying creates a
        /// new subscription and subscribes again.
        /// </summary>
        private void onCallbacksReset(int underlyingId)
        {
            OptionSeriesSubscription removedSubscription;
            if (_subscriptions.TryRemove(underlyingId, out removedSubscription))
            {
                QUAREVIA.Framework.Core.Utility.Log.Info($"[{nameof(OptionSeriesManager)}.{nameof(onCallbacksReset)}] " + $"Unsubscribe from '{underlyingId}'");

                var request = new OptionListMetadataRequest(OptionSeriesListType.FullList, RequestActionType.Unsubscribe, underlyingId, false,
                    ReturnMetadataFor.Country | ReturnMetadataFor.Exchange | ReturnMetadataFor.SymbolPrefix | ReturnMetadataFor.UnderlyingDisplaySymbol);
                _imsDataAccess.RequestOptionSeries(request, onUnsubscribe, _requestExecutionTimeout);
            }
        }

        /// <summary>
        /// A null response is only logged, since no request remains to be told.
        /// </summary>
        private static void onUnsubscribe(MetadataResponse response, string error)
        {
            if (response == null)
            {
                QUAREVIA.Framework.Core.Utility.Log.Error($"[{nameof(OptionSeriesManager)}.{nameof(onUnsubscribe)}] " + $"Error: '{error}'.");
            }
        }

        /// <summary>
        /// Only full-list updates are handled, matching the list type used when subscribing. Each
        /// subscription gets the items whose ListId equals its underlying id. The filter is a lazy
        /// query, so it is evaluated again each time OnUpdate enumerates it.
        /// </summary>
        private void onOptionListMetadataUpdate(OptionListMetadataUpdate update)
        {
            if (update.OptionSeriesListType != OptionSeriesListType.FullList)
            {
                return;
            }

            foreach (var subscription in _subscriptions)
            {
                var updateItems = update.UpdatedItems.Where(item => item.ListId == subscription.Key);
                subscription.Value.OnUpdate(updateItems, update.Metadata);
            }
        }

        /// <summary>
        /// Acts only on FailoverCompleted. For each request the response time is cleared and the
        /// sent time is stamped again to measure the new round trip, then the subscribe is resent
        /// for each underlying. Data is kept, so requests stay ready while the new response is
        /// pending.
        /// </summary>
        private void onFailover(object sender, DataEventArgs<UnicasterFailoverState> e)
        {
            if (e.Data != UnicasterFailoverState.FailoverCompleted)
            {
                return;
            }

            QUAREVIA.Framework.Core.Utility.Log.Info($"[{nameof(OptionSeriesManager)}.{nameof(onFailover)}] Failover complete.");
            foreach (var subscription in _subscriptions)
            {
                foreach (var request in subscription.Value.Requests.Values)
                {
                    request.ResetResponseReceivedTime();
                    request.SetRequestSentTime();
                }

                requestOptionSeries(subscription.Key, subscription.Value);
            }
        }

        /// <summary>
        /// Holds the state that all requests for one underlying share: the requests keyed by
        /// request id, and the series keyed by series id. Data stays null until the first
        /// successful response, and each later successful response replaces it as a whole.
        /// </summary>
        private sealed class OptionSeriesSubscription
        {
            public ConcurrentDictionary<int, OptionSeriesRequest> Requests { get; } = new ConcurrentDictionary<int, OptionSeriesRequest>();

            public ConcurrentDictionary<int, OptionSeries> Data { get; private set; }

            public event Action AllCallbacksReset;

            /// <summary>
            /// Handles the first response and any response to a re-request after failover. Each
            /// request first gets its response time stamped and its error cleared. OnError only
            /// acts while no error is set, so clearing lets it record the new error and fire
            /// OnReady again.
            /// </summary>
            public void OnResponse(MetadataResponse response, string error)
            {
                QUAREVIA.Framework.Core.Utility.Log.Info($"[{this}.{nameof(OnResponse)}] response='{response?.ProcessingResult}'");

                foreach (var request in Requests.Values)
                {
                    request.SetResponseReceivedTime();
                    request.ResetError();
                }

                // Some exchanges do not have option series (i.e. The answer is success but OptionSeries collection is "empty"),
                // we must process this case.
                if (response?.Metadata?.OptionSeries == null ||
                    !string.IsNullOrEmpty(response?.ProcessingResult?.ErrorText))
                {
                    // The error text is chosen in this order: the error passed in, then the
                    // server's ErrorText, then a fixed message. Requests therefore never receive
                    // an empty error from here.
                    if (string.IsNullOrEmpty(error))
                    {
                        error = response?.ProcessingResult?.ErrorText;
                    }

                    if (string.IsNullOrEmpty(error))
                    {
                        error = "Option Series request failed.";
                    }

                    QUAREVIA.Framework.Core.Utility.Log.Warn($"[{this}.{nameof(OnResponse)}] '{error}'");

                    foreach (var request in Requests.Values)
                    {
                        request.OnError(error);
                    }

                    // Data is left as it was, so series from an earlier successful response stay
                    // available.
                    return;
                }

                // Series absent from this response disappear, because the old dictionary is
                // replaced rather than merged.
                Data = new ConcurrentDictionary<int, OptionSeries>();
                foreach (var optionSeries in response.Metadata.OptionSeries)
                {
                    Data.TryAdd(optionSeries.Key, makeOptionSeries(optionSeries.Value, response.Metadata));
                }

                // Callbacks fire only after Data has been filled, so OnReady handlers can call
                // GetData.
                foreach (var request in Requests.Values)
                {
                    request.OnResponse();
                }
            }

            /// <summary>
            /// An update that arrives before the first successful response is ignored, since Data
            /// is still null then.
            /// </summary>
            public void OnUpdate(IEnumerable<OptionListItemUpdate> updateItems, MetadataContainer metadata)
            {
                QUAREVIA.Framework.Core.Utility.Log.Info($"[{this}.{nameof(OnUpdate)}]");

                if (Data == null)
                {
                    return;
                }

                // A Remove item drops the series. Any other update type inserts or overwrites it,
                // built from the metadata container sent with the update.
                foreach (var update in updateItems)
                {
                    if (update.ListItemUpdateType == ListItemUpdateType.Remove)
                    {
                        OptionSeries removed;
                        Data.TryRemove(update.UpdatedItemId, out removed);
                    }
                    else
                    {
                        IOptionSeriesMetadata optionSeriesMetadata;
                        if (metadata.OptionSeries.TryGetValue(update.UpdatedItemId, out optionSeriesMetadata))
                        {
                            Data[update.UpdatedItemId] = makeOptionSeries(optionSeriesMetadata, metadata);
                        }
                        else
                        {
                            QUAREVIA.Framework.Core.Utility.Log.Warn($"[{this}.{nameof(OnUpdate)}] " + $"Cannot find option series with ID={update.UpdatedItemId}");
                        }
                    }
                }

                // Requests are notified whenever the filtered list had items, even if every one
                // was missing from the metadata and nothing changed.
                if (updateItems.Any())
                {
                    foreach (var request in Requests.Values)
                    {
                        request.OnUpdate();
                    }
                }
            }

            /// <summary>
            /// Called from a request's OnCallbackReset. AllCallbacksReset is raised only when this
            /// call removed the request and left the dictionary empty, so a repeated reset for the
            /// same id does nothing.
            /// </summary>
            public void OnCallBackReset(int requestId)
            {
                OptionSeriesRequest removed;
                if (Requests.TryRemove(requestId, out removed))
                {
                    if (Requests.IsEmpty)
                    {
                        AllCallbacksReset?.Invoke();
                    }
                }
            }

            /// <summary>
            /// Lists the ids of the attached requests; this string is the log prefix used inside
            /// this class.
            /// </summary>
            public override string ToString()
            {
                var result = new ToStringUtility(GetType());
                result.AppendValues(Requests.Values.Select(request => request.RequestId));
                return result.ToString();
            }

            /// <summary>
            /// Copies the series fields, then looks up the symbol prefix by SymbolPrefixKey in the
            /// same container. If no prefix is found, country code and symbol prefix stay at their
            /// defaults and a warning is logged.
            /// </summary>
            private OptionSeries makeOptionSeries(IOptionSeriesMetadata optionSeriesMetadata, MetadataContainer metadata)
            {
                var result = new OptionSeries
                {
                    id = optionSeriesMetadata.OptionSeriesId,
                    ExpirationDateTime = optionSeriesMetadata.ExpirationDateTime,
                    DisplaySymbol = optionSeriesMetadata.Symbol,
                    Description = optionSeriesMetadata.Description,
                    Month = optionSeriesMetadata.MonthCd,
                    Year = optionSeriesMetadata.Year,
                    HasTradableInstruments = optionSeriesMetadata.HasTradableInstruments,
                };

                PrefixMetadata symbolPrefix;
                if (metadata.PrefixMetadatas.TryGetValue(optionSeriesMetadata.SymbolPrefixKey, out symbolPrefix))
                {
                    result.QuareviaCountryCode = symbolPrefix.QUAREVIACountryCode;
                    result.QuareviaSymbolPrefix = symbolPrefix.SymbolPrefix;
                }
                else                
                {
                    QUAREVIA.Framework.Core.Utility.Log.Warn($"[{this}.{nameof(makeOptionSeries)}] "+$"Cannot find symbol prefix with ID={optionSeriesMetadata.SymbolPrefixKey}");
                }

                return result;
            }

        }

        /// <summary>
        /// Handle for one client request. Readiness and data come from the shared subscription,
        /// while error and timestamps come from the Request base.
        /// </summary>
        private sealed class OptionSeriesRequest : Request, DotNetComponentsLib.IOptionSeriesRequest
        {
            public OptionSeriesRequest(int requestId, OptionSeriesSubscription subscription)
                : base(requestId)
            {
                _subscription = subscription;
            }

            /// <summary>
            /// Takes a snapshot of the current series, sorts it by expiration date ascending, packs
            /// it and sets count to the number of series.
            /// </summary>
            public IntPtr GetData(out int count)
            {
                var data = _subscription.Data.Values.ToArray();
                Array.Sort(data, (lhs, rhs) => lhs.ExpirationDateTime.CompareTo(rhs.ExpirationDateTime));
                return PackData(data, out count);
            }

            /// <summary>
            /// Drives Ready in the base class. A request is ready once its subscription has had any
            /// successful response, including one received before this request was made.
            /// </summary>
            protected override bool IsDataAvailable => _subscription.Data != null;

            /// <summary>
            /// The base logs an incomplete close first, then the request detaches from the
            /// subscription, which may trigger the unsubscribe.
            /// </summary>
            protected override void OnCallbackReset()
            {
                base.OnCallbackReset();
                _subscription.OnCallBackReset(RequestId);
            }

            private OptionSeriesSubscription _subscription;
        }

        private readonly IImsDataAccess _imsDataAccess;
        private readonly TimeSpan _requestExecutionTimeout;
        /// <summary>
        /// Keyed by underlying id. MakeRequest adds entries, and only onCallbacksReset removes
        /// them.
        /// </summary>
        private readonly ConcurrentDictionary<int, OptionSeriesSubscription> _subscriptions = new ConcurrentDictionary<int, OptionSeriesSubscription>();

    }
}
