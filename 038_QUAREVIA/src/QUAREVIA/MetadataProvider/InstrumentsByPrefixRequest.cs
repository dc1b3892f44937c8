/*
 * Shares one live instrument-list subscription among all callers that ask for the same prefix
 * parameters. The nested Manager keeps one main request per parameter set: the first caller's
 * request sends the IMS Subscribe request and listens for item updates, and later callers get a
 * SubRequest that reads the main request's data and follows its response, error and update
 * notifications. The main request holds the instrument snapshot from the response and adds or
 * removes instruments as updates move them into or out of its symbol prefix key. When the main
 * request and every SubRequest have reset their callbacks, the Manager drops the entry and sends
 * an Unsubscribe.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata.Instrument;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;
using DotNetComponentsLib;

namespace QUAREVIA.MetadataProvider
{
    internal sealed class InstrumentsByPrefixRequest : Request, IInstrumentInfoRequest
    {
        public class Manager
        {
            public Manager(IImsDataAccess imsDataAccess, TimeSpan requestExecutionTimeout)
            {
                _imsDataAccess = imsDataAccess;
                _requestExecutionTimeout = requestExecutionTimeout;
            }

            public IInstrumentInfoRequest MakeRequest(int requestId, InstrumentsByPrefixRequestParams requestParams)
            {
                var instrumentListTypes = (InstrumentListType)requestParams.InstrumentListType;
                // GetOrAdd returns an existing request for equal parameters, so a second caller
                // gets a request whose RequestId is not its own. That caller is attached as a
                // SubRequest and no second IMS subscription is sent.
                var request = _requests.GetOrAdd(requestParams, key => new InstrumentsByPrefixRequest(requestId, instrumentListTypes));
                if (request.RequestId != requestId)
                    return request.AddSubRequest(requestId);

                Log.Info("[InstrumentsByPrefixRequest.MakeRequest] Request instrument list for '" + requestParams.Prefix + "'");
#pragma warning disable CS0618 // Type or member is obsolete
                var imsRequest = new Market.Domain.Metadata.Protocol.InstrumentListRequest(requestParams.Prefix, requestParams.CountryCode, instrumentListTypes,
                    RequestActionType.Subscribe, protocolSnapshotInfo: 0, retAllowed: false,
                    returnMetadataFor: ReturnMetadataFor.SYMBOL | ReturnMetadataFor.LAST_MARKET | ReturnMetadataFor.EXPIRATIONS,
                    flipContractAndSpreadNames: false);
#pragma warning restore CS0618
                // The response callback, the update handler and the reset hook are all wired to
                // the same request object, so unsubscribing later needs only the parameters.
                _imsDataAccess.RequestInstrumentList(imsRequest, request.OnResponse, _requestExecutionTimeout);
                _imsDataAccess.InstrumentListItemUpdate += request.OnUpdate;
                request.AllCallbacksReset += () => onCallbacksReset(requestParams);

                request.SetRequestSentTime();
                return request;
            }

            private void onCallbacksReset(InstrumentsByPrefixRequestParams requestParams)
            {
                // TryRemove lets only one caller past this point for a given entry, so the update
                // handler is detached and the Unsubscribe is sent once per entry.
                if (!_requests.TryRemove(requestParams, out var request))
                    return; // Request already removed.

                Log.Info("[InstrumentsByPrefixRequest.onCallbacksReset] Unsunscribe from '" + requestParams.Prefix + "'");
                var instrumentListTypes = (InstrumentListType)requestParams.InstrumentListType;
                _imsDataAccess.InstrumentListItemUpdate -= request.OnUpdate;

#pragma warning disable CS0618 // Type or member is obsolete
                var imsRequest = new Market.Domain.Metadata.Protocol.InstrumentListRequest(requestParams.Prefix, requestParams.CountryCode, instrumentListTypes,
                    RequestActionType.Unsubscribe, protocolSnapshotInfo: 0, retAllowed: false,
                    returnMetadataFor: ReturnMetadataFor.SYMBOL | ReturnMetadataFor.SYMBOL_PREFIX, flipContractAndSpreadNames: false);
#pragma warning restore CS0618
                _imsDataAccess.RequestInstrumentList(imsRequest, onUnsubscribe, _requestExecutionTimeout);
            }

            /// <summary>
            /// The unsubscribe result is only logged: a null response is written out with its error
            /// text, and nothing else is done.
            /// </summary>
            private void onUnsubscribe(InstrumentListResponse response, string error)
            {
                if (response == null)
                    Log.Error("[MetadataProvider.GetInstrumentsByPrefix.onUnsubscribe] Error: '" + error + "'.");
            }

            private readonly ConcurrentDictionary<InstrumentsByPrefixRequestParams, InstrumentsByPrefixRequest> _requests = new();
            private readonly IImsDataAccess _imsDataAccess;
            private readonly TimeSpan _requestExecutionTimeout;
        }

        /// <summary>
        /// Raised once the main request and all its SubRequests have reset their callbacks; the
        /// Manager uses it to tear the subscription down.
        /// </summary>
        public event Action AllCallbacksReset;

        public InstrumentsByPrefixRequest(int requestId, InstrumentListType instrumentListType)
            : base(requestId)
        {
            // Maps the requested list-type flags to the instrument types that OnUpdate accepts,
            // and rejects exchange-traded combinations. For example, Futures | ContinuousContracts
            // gives {FUTURE, CONTINUOUS}.
            QUAREVIAUtils.VerifyArgument((instrumentListType & InstrumentListType.ExchangeTradedCombinations) == 0, "Options not supported.");
            if ((instrumentListType & InstrumentListType.Futures) != 0)
                _instrumentTypes.Add(InstrumentType.FUTURE);
            if ((instrumentListType & InstrumentListType.FutureCombinations) != 0)
                _instrumentTypes.Add(InstrumentType.SPREAD);
            if ((instrumentListType & InstrumentListType.ContinuousContracts) != 0)
                _instrumentTypes.Add(InstrumentType.CONTINUOUS);

            if ((instrumentListType & InstrumentListType.Options) != 0)
                _instrumentTypes.Add(InstrumentType.OPTIONS);
            if ((instrumentListType & InstrumentListType.OptionCombinations) != 0)
                _instrumentTypes.Add(InstrumentType.OPTION_SPREAD);
        }

        /// <summary>
        /// True after either a successful response or an error, so callers are released in both
        /// cases.
        /// </summary>
        protected override bool IsDataAvailable => _instruments != null || Error != null;

        protected override void OnCallbackReset()
        {
            base.OnCallbackReset();

            // The main request raises teardown only when no SubRequests remain. If some still
            // remain, the last SubRequest to reset raises it instead.
            if (_subRequests.IsEmpty)
                AllCallbacksReset?.Invoke();
        }

        public override string ToString() => new ToStringUtility(GetType())
            .AppendBase(base.ToString())
            .ToString();

        /// <summary>
        /// Needs a successful response to have set _instruments. It copies the current values and
        /// sorts them by RelativeOrder in ascending order, so the output order does not depend on
        /// dictionary order.
        /// </summary>
        public IntPtr GetData(out int count)
        {
            var array = _instruments.Values.ToArray();
            Array.Sort(array, (lhs, rhs) => lhs.RelativeOrder.CompareTo(rhs.RelativeOrder));
            return PackData(array, out count);
        }

        public IInstrumentInfoRequest AddSubRequest(int requestId)
        {
            var result = new SubRequest(requestId, this);
            // A request ID can be attached only once per main request; reusing one throws.
            if (!_subRequests.TryAdd(requestId, result))
                throw new InvalidOperationException(string.Format($"Request ID {requestId} already added."));
            return result;
        }

        public void OnResponse(InstrumentListResponse response, string error)
        {
            Log.Info($"[{this}.OnResponse] response='{response?.ProcessingResult}'");

            SetResponseReceivedTime();
            // A null response, error text in the processing result, missing metadata or a missing
            // instrument list all count as failure.
            if (response == null || !string.IsNullOrEmpty(response.ProcessingResult?.ErrorText) || response.Metadata == null || response.InstrumentList == null)
            {
                // The error text comes from the transport error first, then from the processing
                // result, and then from a fixed fallback message.
                if (string.IsNullOrEmpty(error))
                    error = response?.ProcessingResult?.ErrorText;
                if (string.IsNullOrEmpty(error))
                    error = "InstrumentsByPrefixRequest failed.";
                Log.Warn($"[{this}.OnResponse] '{error}'");

                // The failure goes to the main request and then to every SubRequest, because each
                // one waits on the same response.
                OnError(error);
                foreach (var subRequest in _subRequests.Values)
                {
                    subRequest.OnError(error);
                }
                return;
            }

            // Instruments that fail to convert are logged and left out, so one bad entry does not
            // fail the whole list. The key is set after the dictionary, so an update that passes
            // the key check in OnUpdate always finds it.
            _instruments = new ConcurrentDictionary<int, InstrumentInfo>();
            _symbolPrefixKey = response.SymbolPrefixKey;
            foreach (var instrumentId in response.InstrumentList)
            {
                try
                {
                    _instruments.TryAdd(instrumentId, MetadataConverter.CreateInstrumentInfo(instrumentId, response.Metadata, default));
                }
                catch (Exception ex)
                {
                    Log.Error($"[{this}.OnResponse] failed to create instrument: {instrumentId}. {ex.Message}");
                }
            }
            // The main request is notified before the SubRequests, so its data is already set when
            // they report it.
            OnResponse();

            foreach (var subRequest in _subRequests.Values)
            {
                subRequest.OnResponse();
            }
        }

        public void OnUpdate(InstrumentListItemUpdate update)
        {
            // int.MinValue means no successful response has arrived yet, and updates are ignored
            // until then. Otherwise an update applies only if its old or new prefix key matches
            // ours.
            if (_symbolPrefixKey == int.MinValue || update.MetadataContainer == null || (_symbolPrefixKey != update.OldSymbolPrefixKey && _symbolPrefixKey != update.NewSymbolPrefixKey))
                return;

            // Instruments whose type was not requested in the constructor are ignored.
            if (!update.MetadataContainer.Instruments.TryGetValue(update.UpdatedInstrumentId, out var instrumentMetadata) || !_instrumentTypes.Contains(instrumentMetadata.InstrumentType))
                return;

            Log.Info($"[{this}.OnUpdate] '{instrumentMetadata.FullName}'");
            // The new key is checked first. With key 7, an update from old 3 to new 7 adds or
            // replaces the instrument, and one from 7 to 3 removes it. If both keys are 7, the
            // instrument is replaced.
            if (_symbolPrefixKey == update.NewSymbolPrefixKey)
            {
                try
                {
                    _instruments[update.UpdatedInstrumentId] = MetadataConverter.CreateInstrumentInfo(update.UpdatedInstrumentId, update.MetadataContainer, default);
                }
                catch (Exception ex)
                {
                    Log.Error($"[{this}.OnUpdate] failed to create instrument: {instrumentMetadata.FullName}. {ex.Message}");
                }
            }
            else if (_symbolPrefixKey == update.OldSymbolPrefixKey)
                _instruments.TryRemove(update.UpdatedInstrumentId, out _);

            OnUpdate();

            foreach (var subRequest in _subRequests.Values)
            {
                subRequest.OnUpdate();
            }
        }

        /// <summary>
        /// Stands for an extra caller of the same subscription: it has its own ID and callbacks but
        /// reads its state and data from the main request.
        /// </summary>
        private sealed class SubRequest : Request, IInstrumentInfoRequest
        {
            public SubRequest(int requestId, InstrumentsByPrefixRequest main)
                : base(requestId)
            {
                _main = main;
            }

            protected override bool IsDataAvailable => _main.IsDataAvailable;

            protected override void OnCallbackReset()
            {
                base.OnCallbackReset();

                // The teardown check runs only if this SubRequest was still registered, and fires
                // only when the main request has no callback and no other SubRequests remain.
                if (_main._subRequests.TryRemove(RequestId, out _) && !_main.HasCallback && _main._subRequests.IsEmpty)
                    _main.AllCallbacksReset?.Invoke();
            }

            public IntPtr GetData(out int count) => _main.GetData(out count);

            private readonly InstrumentsByPrefixRequest _main;
        }

        private readonly HashSet<InstrumentType> _instrumentTypes = new();
        private readonly ConcurrentDictionary<int, SubRequest> _subRequests = new();
        /// <summary>
        /// Stays null until a successful response, and is replaced on each later successful
        /// response.
        /// </summary>
        private ConcurrentDictionary<int, InstrumentInfo> _instruments;
        /// <summary>
        /// Holds the prefix key from the last successful response; int.MinValue marks that none has
        /// arrived yet.
        /// </summary>
        private int _symbolPrefixKey = int.MinValue;
    }
}
