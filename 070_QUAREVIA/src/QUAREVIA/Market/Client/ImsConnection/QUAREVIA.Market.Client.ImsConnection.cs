/*
 * Connects the client to the IMS service and its login server. MessageHandler sends typed requests
 * through the message processor and pairs each reply with its pending entry by message id. It
 * keeps an entry until its ChunkProgressState reports completion, a timeout or send error, or a
 * failover resend. SplitMetadataMessageHandler lets metadata replies arrive in numbered chunks.
 * SessionManagerImsImpl reads and caches session values from an ini file, and
 * UnicasterConfigurationProvider turns XML settings into unicaster arguments.
 * UnicasterSessionInfoProvider answers each unicaster session-info request by asking the login
 * server, then blocking until a reply event, Stop or a timeout.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.MessageProcessorContract;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.PendingCalls;
using QUAREVIA.Framework.Domain.Data.Communication;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using QUAREVIA.Framework.Service.Queuing;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using System.Xml;
namespace QUAREVIA.Market.Client.ImsConnection
{
    /// <summary>
    /// The callback of a request can be called once per response chunk and then once more with an
    /// error if the request later times out or fails; entries are removed on completion, timeout,
    /// send error or failover.
    /// </summary>
    internal class MessageHandler<RequestType, ResponseType> where RequestType : ISerializable where ResponseType : ISerializable
    {
        /// <summary>
        /// Keeps the original request, callback and timeout so the request can be resent after a
        /// failover and matched by callback and request on removal.
        /// </summary>
        private class RequestInfo
        {
            public RequestType Request { get; private set; }

            public AsyncResponse Callback { get; private set; }

            /// <summary>
            /// Raw Stopwatch ticks, not DateTime ticks; onFailover divides by Stopwatch.Frequency
            /// to get seconds and also sorts resends by this value.
            /// </summary>
            public long SentTimestamp { get; private set; }

            public TimeSpan Timeout { get; private set; }

            /// <summary>
            /// Each instance gets its own fresh state, because NonStarted builds a new object on
            /// every access.
            /// </summary>
            public ChunkProgressState Progress { get; private set; }

            public RequestInfo(RequestType request, AsyncResponse callback, long sentTime, TimeSpan timeout)
            {
                Request = request;
                Callback = callback;
                SentTimestamp = sentTime;
                Timeout = timeout;
                Progress = ChunkProgressState.NonStarted;
            }
        }

        /// <summary>
        /// On a reply, item holds the result and errorDescription is null; on failure item is the
        /// default value and errorDescription is "Timeout" or starts with "Failed to send
        /// message:".
        /// </summary>
        public delegate void AsyncResponse(ResponseType item, string errorDescription);
        private readonly IImsDataAccess _imsDataAccess;
        private readonly IMessageProcessor _messageProcessor;
        /// <summary>
        /// Keyed by the message id that SendRequest returns, which the reply carries back as
        /// RequestMessageId.
        /// </summary>
        private readonly ConcurrentDictionary<uint, RequestInfo> _responseHandlers = new ConcurrentDictionary<uint, RequestInfo>();
        /// <summary>
        /// Serializes sending and storing, reply handling and the failover snapshot, so none of
        /// them sees a half-updated dictionary.
        /// </summary>
        private readonly object _syncObject = new object();
        public MessageHandler(IImsDataAccess imsDataAccess, IMessageProcessor messageProcessor)
        {
            _imsDataAccess = imsDataAccess.EnsureArgumentNotNull("imsDataAccess");
            _messageProcessor = messageProcessor.EnsureArgumentNotNull("messageProcessor");
            _imsDataAccess.OnFailover += onFailover;
            // Every Response<ResponseType> the processor receives is passed to
            // responseAsyncHandler at normal task priority.
            _messageProcessor.RegisterAsyncMessageHandler(this, TaskPriority.Normal, (Response<ResponseType> response, int channelOrGroupId) => {
                responseAsyncHandler(response, channelOrGroupId);
            });
        }
        /// <summary>
        /// A timeout of TimeSpan.Zero is passed on unchanged, and onFailover also keeps it as zero
        /// when resending.
        /// </summary>
        public void Request(RequestType request, AsyncResponse callback, TimeSpan timeout)
        {
            Log.Debug("Sending request to IMS: {0}", request);
            // Sending and storing under the lock of responseAsyncHandler keeps a fast reply from
            // being handled before its entry is stored.
            lock (_syncObject)
            {
                bool sent = true;
                // The handlers capture callback and request instead of the key, because a send
                // error fires before SendRequest has returned a key.
                uint key = _messageProcessor.SendRequest(request, SystemTypeCode.Unspecified, null, timeout, delegate (object sender, ServerTimeoutEventArgs args)
                {
                    timeoutHandler(sender, args, callback, request);
                }, delegate (object sender, Exception args)
                {
                    sent = false;
                    sendErrorHandler(sender, args, callback, request);
                });
                // A send error is raised inside SendRequest, before this line, and has already ended
                // the request, so a request that was not sent gets no entry.
                if (sent)
                {
                    _responseHandlers[key] = new RequestInfo(request, callback, Stopwatch.GetTimestamp(), timeout);
                }
            }
        }

        /// <summary>
        /// By default each response counts as chunk 1 of 1, so the first reply completes the
        /// request and removes its entry.
        /// </summary>
        protected virtual void SetResponseProgress(ResponseType response, ChunkProgressState progressState)
        {
            progressState.AddNewChunk(1, 1);
        }

        private void responseAsyncHandler(Response<ResponseType> response, int channelOrGroupId)
        {
            response.VerifyArgumentNotNull("response");
            Log.Debug("Receiving response from IMS: {0}", response);
            lock (_syncObject)
            {
                // Replies with no entry, for a request that has already timed out, completed or
                // been cleared by a failover, are only logged.
                if (_responseHandlers.TryGetValue(response.RequestMessageId, out var value))
                {
                    // The callback runs before progress is recorded, so the caller sees every
                    // chunk, including the one that completes the request.
                    value.Callback(response.ResponseResult, null);
                    SetResponseProgress(response.ResponseResult, value.Progress);
                    // For a reply in 3 chunks, the entry stays until chunks 1, 2 and 3 have all
                    // arrived, in any order.
                    if (value.Progress.IsCompleted)
                    {
                        _responseHandlers.TryRemove(response.RequestMessageId, out var _);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the entry before calling back, so a reply that arrives later finds nothing and
        /// is not delivered a second time.
        /// </summary>
        private void sendErrorHandler(object message, Exception ex, AsyncResponse callback, RequestType request)
        {
            Log.Error("Error {0} while sending a request: {1}", ex, request);
            removeItemByCallback(callback, request);
            callback(default(ResponseType), $"Failed to send message: {ex}");
        }

        /// <summary>
        /// Raised by the message processor when no reply came within the timeout; removing the
        /// entry first stops a late reply from reaching the callback after "Timeout".
        /// </summary>
        private void timeoutHandler(object sender, ServerTimeoutEventArgs args, AsyncResponse callback, RequestType request)
        {
            Log.Error("Timeout while sending a request: {0}", request);
            removeItemByCallback(callback, request);
            notifyAboutTimeout(callback);
        }

        /// <summary>
        /// Linear scan over all pending entries; only the first entry that matches is removed.
        /// </summary>
        private void removeItemByCallback(AsyncResponse callback, RequestType request)
        {

            // Entries are matched by callback and request, not by message id, so a callback
            // registered for several requests loses only the entry of the request that ended; a
            // request resent after a failover keeps its request object.
            foreach (KeyValuePair<uint, RequestInfo> item in _responseHandlers)
            {
                if (callback == item.Value.Callback && ReferenceEquals(request, item.Value.Request))
                {
                    _responseHandlers.TryRemove(item.Key, out _);
                    return;
                }
            }
            // Reached when no entry matched, for example when a completed reply or a failover has
            // already removed it.
            Log.Error("_responseHandlers does not contain an element with the specified key");
        }
        /// <summary>
        /// Acts only on the Completed state. The snapshot is taken and cleared under the lock, so
        /// replies from the old connection that arrive during the resend find no entry.
        /// </summary>
        private void onFailover(object eventSender, DataEventArgs<UnicasterFailoverState> eventArgs)
        {
            // Counts a ToArray snapshot, because the dictionary can change while the message is
            // logged.
            Log.Info("[MessageHanlder.onFailover] Failover status: {0}, pending requests count {1}.", eventArgs.Data, _responseHandlers.ToArray().Count());
            if (eventArgs.Data != UnicasterFailoverState.Completed)
            {
                return;
            }
            List<RequestInfo> list;
            lock (_syncObject)
            {
                list = new List<RequestInfo>(_responseHandlers.Values);
                _responseHandlers.Clear();
            }
            // Resends the oldest request first, keeping the original send order on the new
            // connection.
            list.Sort((RequestInfo a, RequestInfo b) => a.SentTimestamp.CompareTo(b.SentTimestamp));
            foreach (RequestInfo item in list)
            {
                // Remaining time is the original timeout minus the elapsed seconds. For example, a
                // 30 s request sent 12 s ago is resent with 18 s.
                TimeSpan timeSpan = ((item.Timeout == TimeSpan.Zero) ? TimeSpan.Zero : (item.Timeout - TimeSpan.FromSeconds((double)(Stopwatch.GetTimestamp() - item.SentTimestamp) / Stopwatch.Frequency)));
                // Already past its deadline, so the caller gets "Timeout" and the request is not
                // resent.
                if (timeSpan.Ticks < 0L)
                {
                    notifyAboutTimeout(item.Callback);
                }
                else
                {
                    // Request stores a new entry under a new key with a fresh timestamp, so each
                    // later failover shortens the remaining timeout again.
                    Request(item.Request, item.Callback, timeSpan);
                }
            }
        }

        /// <summary>
        /// Tolerates a null callback.
        /// </summary>
        private void notifyAboutTimeout(AsyncResponse callback)
        {
            callback?.Invoke(default(ResponseType), "Timeout");
        }
    }
    /// <summary>
    /// Has three states: not started (null array), empty (0 of 0 chunks), or started with one flag
    /// per chunk. Chunk numbers are 1-based.
    /// </summary>
    public sealed class ChunkProgressState
    {
        private bool[] _receivedChunks;

        /// <summary>
        /// Builds a new instance on every access, so callers never share one mutable state;
        /// Completed does the same, then adds chunk 1 of 1.
        /// </summary>
        public static ChunkProgressState NonStarted => new ChunkProgressState();

        public static ChunkProgressState Completed
        {
            get
            {
                ChunkProgressState nonStarted = NonStarted;
                nonStarted.AddNewChunk(1, 1);
                return nonStarted;
            }
        }

        /// <summary>
        /// Returns 0 both before the first chunk and for an empty request.
        /// </summary>
        public int ChunksCount
        {
            get
            {
                if (!IsStarted || IsEmpty)
                {
                    return 0;
                }

                return _receivedChunks.Length;
            }
        }

        public int ReceivedChunksCount
        {
            get
            {
                if (!IsStarted || IsEmpty)
                {
                    return 0;
                }

                return _receivedChunks.Count(delegate (bool chunk)
                {
                    return chunk;
                });
            }
        }

        /// <summary>
        /// An empty request counts as complete and a not-started one does not. For example, with 3
        /// chunks of which 1 and 3 have arrived, 2 ≠ 3, so the request is not yet complete.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                if (!IsEmpty)
                {
                    if (IsStarted)
                    {
                        return ReceivedChunksCount == ChunksCount;
                    }

                    return false;
                }

                return true;
            }
        }

        private bool IsStarted => _receivedChunks != null;

        private bool IsEmpty { get; set; }

        /// <summary>
        /// Clones the array, so the copy and the original record later chunks on their own.
        /// </summary>
        private ChunkProgressState(ChunkProgressState progressState)
        {
            if (progressState.IsStarted)
            {
                _receivedChunks = (bool[])progressState._receivedChunks.Clone();
            }

            IsEmpty = progressState.IsEmpty;
        }

        private ChunkProgressState()
        {
        }

        public ChunkProgressState Clone()
        {
            return new ChunkProgressState(this);
        }

        /// <summary>
        /// addedChunkNumber must be in 1..totalChunkCount, and the first call fixes the total. A
        /// call of (0, 0) marks the request as empty. For example, (2, 3) as the first call creates
        /// three flags and sets the second.
        /// </summary>
        public void AddNewChunk(int addedChunkNumber, int totalChunkCount)
        {
            if (totalChunkCount < 0 || addedChunkNumber < 0 || addedChunkNumber > totalChunkCount)
            {
                throw new InvalidOperationException($"Invalid chunk arguments ({totalChunkCount}, {addedChunkNumber})");
            }

            // Every chunk of one request must report the same total; a different total throws.
            if (IsStarted && ChunksCount != totalChunkCount)
            {
                throw new InvalidOperationException($"Total chunk count changed ({_receivedChunks.Length}, {totalChunkCount})");
            }

            // Adding a chunk number a second time throws.
            if (IsStarted && _receivedChunks[addedChunkNumber - 1])
            {
                throw new InvalidOperationException($"Chunk with the same number has already been added ({totalChunkCount}, {addedChunkNumber})");
            }

            // Once a request is marked empty, only further (0, 0) calls are accepted.
            if (IsEmpty && totalChunkCount > 0)
            {
                throw new InvalidOperationException($"Unexpected progress of empty request ({addedChunkNumber}, {totalChunkCount})");
            }

            // Reached only before any chunk, because a started state with a positive total already
            // fails the total check for 0.
            if (totalChunkCount == 0 && addedChunkNumber == 0)
            {
                IsEmpty = true;
                return;
            }

            if (!IsStarted)
            {
                // The array is sized once, from the total given in the first chunk.
                _receivedChunks = new bool[totalChunkCount];
            }

            _receivedChunks[addedChunkNumber - 1] = true;
        }
    }
    /// <summary>
    /// Each instance gets a new SearchID, so two criteria with the same term and lists are still
    /// unequal. The lists are stored as the given references.
    /// </summary>
    public sealed class SearchCriteria
    {
        public readonly Guid SearchID;

        public readonly string SearchTerm;

        public readonly IList<int> Categories;

        public readonly IList<int> Filters;

        public readonly IList<int> RealTimeExchanges;

        public readonly IList<int> DelayedExchanges;

        public readonly IList<int> EndOfDayDataEnabledExchanges;

        /// <summary>
        /// All five lists must be non-null; searchTerm is not checked.
        /// </summary>
        public SearchCriteria(string searchTerm, IList<int> categories, IList<int> filters, IList<int> realTimeExchanges, IList<int> delayedExchanges, IList<int> endOfDayDataEnabledExchanges)
        {
            categories.VerifyArgumentNotNull("categories");
            filters.VerifyArgumentNotNull("filters");
            realTimeExchanges.VerifyArgumentNotNull("realTimeExchanges");
            delayedExchanges.VerifyArgumentNotNull("delayedExchanges");
            endOfDayDataEnabledExchanges.VerifyArgumentNotNull("endOfDayDataEnabledExchanges");
            SearchID = Guid.NewGuid();
            SearchTerm = searchTerm;
            Categories = categories;
            Filters = filters;
            RealTimeExchanges = realTimeExchanges;
            DelayedExchanges = delayedExchanges;
            EndOfDayDataEnabledExchanges = endOfDayDataEnabledExchanges;
        }

        public override bool Equals(object obj)
        {
            // Equality and the hash code both depend only on SearchID.
            return obj is SearchCriteria && SearchID == ((SearchCriteria)obj).SearchID;
        }

        public override int GetHashCode()
        {
            return SearchID.GetHashCode();
        }
    }
    /// <summary>
    /// Session values are read from quarevia.ini in the private directory on first use and then
    /// cached behind separate locks.
    /// </summary>
    internal class SessionManagerImsImpl : ISessionManager
    {
        private const string QUAREVIA_INI_FILE_NAME = "quarevia.ini";

        private const string QUAREVIA_INFO_SECTION_NAME = "QUAREVIAInfo";

        private const string SESSION_SECTION_NAME = "Session";

        private const string SESSION_GUID_KEY_NAME = "SessionGUID";

        private const string SERIAL_NUMBER_KEY_NAME = "SerialNumber";

        private IniFile _iniFile;

        private readonly object _clientROMSyncRoot = new object();

        /// <summary>
        /// Null means not yet read; nothing is cached until getClientROM succeeds.
        /// </summary>
        private int? _clientROM;

        private readonly object _loginSessionTokenSyncRoot = new object();

        private Guid _loginSessionToken;

        /// <summary>
        /// If reading throws, the field stays null, so the next access reads the file again.
        /// </summary>
        public int ClientROM
        {
            get
            {
                lock (_clientROMSyncRoot)
                {
                    if (!_clientROM.HasValue)
                    {
                        _clientROM = getClientROM();
                    }

                    return _clientROM.Value;
                }
            }
        }

        /// <summary>
        /// Guid.Empty marks "not yet read"; getLoginSessionToken returns either the file value or a
        /// new random Guid, so the token is read only once.
        /// </summary>
        public Guid LoginSessionToken
        {
            get
            {
                lock (_loginSessionTokenSyncRoot)
                {
                    if (_loginSessionToken == Guid.Empty)
                    {
                        _loginSessionToken = getLoginSessionToken();
                    }

                    return _loginSessionToken;
                }
            }
        }

        public ValidationResult ValidateClientLoginSession(int sessionKey, int systemId, Guid sessionToken, bool channelChanged)
        {
            return ValidationResult.Valid;
        }

        public void InvalidateClientLoginSession(int sessionKey)
        {
        }

        public IList<int> GetOpenSessionsForSystemId(int systemId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates the IniFile on first use and reuses it for both values.
        /// </summary>
        private IniFile getQuareviaIniFile()
        {
            if (_iniFile == null)
            {
                _iniFile = new IniFile(Path.Combine(DomainEnvironment.PrivateDirectory, "quarevia.ini"));
            }

            return _iniFile;
        }

        /// <summary>
        /// A value that cannot be parsed throws in the Guid constructor and is caught, and an empty
        /// Guid read from the file is replaced too; both cases fall back to a new random token.
        /// </summary>
        private Guid getLoginSessionToken()
        {
            try
            {
                Guid guid = new Guid(getQuareviaIniFile().ReadValue("Session", "SessionGUID", "", IniFileOptions.None, 255));
                if (guid == Guid.Empty)
                {
                    Log.Error("Got a empty login session token guid from quarevia.ini file.");
                    return Guid.NewGuid();
                }

                return guid;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to get login session token guid from quarevia.ini file.");
            }

            return Guid.NewGuid();
        }

        /// <summary>
        /// Any read or parse error is wrapped in InvalidOperationException, and a parsed value of 0
        /// is rejected by Verify.
        /// </summary>
        private int getClientROM()
        {
            int sessionKey;
            try
            {
                sessionKey = int.Parse(getQuareviaIniFile().ReadValue("QUAREVIAInfo", "SerialNumber", "", IniFileOptions.None, 255));
            }
            catch (Exception inner)
            {
                throw new InvalidOperationException("Failed to get login session key from quarevia.ini file.", inner);
            }

            QUAREVIAUtils.Verify(sessionKey != 0, "Received login session key from quarevia.ini file equals to 0.");
            return sessionKey;
        }
    }
    /// <summary>
    /// Each MetadataResponse carries its own chunk number and count, so a request stays pending
    /// until every chunk has arrived, and its callback runs once per chunk.
    /// </summary>
    internal sealed class SplitMetadataMessageHandler : MessageHandler<MetadataRequest, MetadataResponse>
    {
        public SplitMetadataMessageHandler(IImsDataAccess imsDataAccess, IMessageProcessor messageProcessor)
            : base(imsDataAccess, messageProcessor)
        {
        }

        protected override void SetResponseProgress(MetadataResponse response, ChunkProgressState progressState)
        {
            progressState.AddNewChunk(response.ChunkNumber, response.ChunkCount);
        }
    }
    /// <summary>
    /// Merges name/value pairs from both settings strings; DNS settings are applied second, so a
    /// name present in both takes the DNS value.
    /// </summary>
    internal sealed class UnicasterConfigurationProvider : IUnicasterConfigurationProvider
    {
        public IDictionary<string, string> GetUnicasterArguments()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            getArgumentsDictionaryFromXml(dictionary, DomainEnvironment.ProxySettings);
            getArgumentsDictionaryFromXml(dictionary, DomainEnvironment.DNSCacheSettings);
            return dictionary;
        }

        private static void getArgumentsDictionaryFromXml(IDictionary<string, string> argumentsDictionary, string argumentsXml)
        {
            if (string.IsNullOrEmpty(argumentsXml))
            {
                return;
            }

            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the XML loads.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(argumentsXml);
            // Each direct child of the root is cast to XmlElement, so a child that is not an
            // element makes the loop throw.
            foreach (XmlElement childNode in xmlDocument.DocumentElement.ChildNodes)
            {
                string argumentName = childNode.GetAttribute("name");
                string argumentValue = childNode.GetAttribute("value");
                argumentsDictionary[argumentName] = argumentValue;
            }
        }
    }

    /// <summary>
    /// Filled by one event handler of UnicasterSessionInfoProvider; only the fields that belong to
    /// Case are set.
    /// </summary>
    public class TellLoginServerBalanceClientResponseResult
    {
        public TellLoginServerBalanceClientResponseCase Case;

        public string Address;

        public int ServerType;

        public int ErrorId;

        public string ErrorMessage;

        public string InternalError;
    }
    public delegate void BatchInstrumentResolutionResponseHandler(BatchInstrumentResolutionResponse response, string errorDescription);
    public delegate void DialectUserInterfaceResponseHandler(DialectUserInterfaceResponse response, string errorDescription);
    /// <summary>
    /// UnicasterSessionInfoProvider calls TellLoginServerBalanceClient and then waits for one of
    /// the two events to give the result.
    /// </summary>
    public interface IImsAddressProvider
    {
        event EventHandler<BalanceClientCompleteEventArgs> BalanceClientCompleted;

        event EventHandler<LoginServerRequestErrorEventArgs> LoginServerRequestErrorOccurred;

        void TellLoginServerBalanceClient(bool differentLocation);

        bool ShouldCancelFailover();
    }
    public interface IImsDataAccess : ILoadableComponent
    {
        ConnectionStatus ConnectionStatus { get; }

        SearchConditionsResponse GetSearchConditions(DateTime categoriesModificationUtcTimestamp);

        SymbolSearchResponse FindSymbols(SearchCriteria searchCriteria);

        void RequestMetadata(MetadataRequest request, MetadataResponseHandler handler, TimeSpan timeout);

        void RequestInstruments(BatchInstrumentResolutionRequest request, BatchInstrumentResolutionResponseHandler handler, TimeSpan timeout);

        void RequestDialectUserInterfaceData(DialectUserInterfaceRequest request, DialectUserInterfaceResponseHandler handler, TimeSpan timeout);

        void RequestMarketStatusMetadata(MetadataResponseHandler handler, TimeSpan timeout);

        void RequestContributorMetadata(MetadataResponseHandler handler, TimeSpan timeout);

        void RequestDialectMetadata(byte dialectId, MetadataResponseHandler handler, TimeSpan timeout);

        void RequestMarketDataTag(MarketDataTageHandler handler, TimeSpan timeout);

        void RequestInstrumentList(InstrumentListRequest request, InstrumentListResponseHandler handler, TimeSpan timeout);

        void RequestOptionSeries(OptionListMetadataRequest request, MetadataResponseHandler handler, TimeSpan timeout);

        event EventHandler<DataEventArgs<MetadataUpdate<MetadataContainer>>> MetadataUpdate;

        event Action<InstrumentListItemUpdate> InstrumentListItemUpdate;

        event Action<OptionListMetadataUpdate> OptionListMetadataUpdate;

        event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged;

        event EventHandler<DataEventArgs<UnicasterFailoverState>> OnFailover;
    }
    public delegate void InstrumentListResponseHandler(InstrumentListResponse response, string errorDescription);
    public delegate void MarketDataTageHandler(MarketDataTagResponse response, string errorDescription);
    public delegate void MetadataResponseHandler(MetadataResponse response, string errorDescription);
    /// <summary>
    /// Start must run before requests are answered, since it subscribes the handlers. The
    /// unicaster's request thread blocks in retrieveClientBalanceResponse until an event handler or
    /// Stop stores _responseResult and signals.
    /// </summary>
    internal sealed class UnicasterSessionInfoProvider : IRunnableComponent, IUnicasterSessionInfoProvider
    {
        private readonly IUnicaster _unicaster;

        /// <summary>
        /// Signaled by either event handler or by Stop, and reset before each new request.
        /// </summary>
        private readonly AutoResetEvent _responseOrErrorReceived = new AutoResetEvent(initialState: false);

        private readonly TimeSpan _loginServerResponseTimeout;

        private readonly IImsAddressProvider _imsAddressProvider;

        /// <summary>
        /// Written by event handler threads or by Stop, and read by the request thread after its
        /// wait ends.
        /// </summary>
        private TellLoginServerBalanceClientResponseResult _responseResult;

        /// <summary>
        /// Set when the last login server request timed out; a later failover then asks again for
        /// the same location.
        /// </summary>
        private bool _lastFailTimeout;

        public UnicasterSessionInfoProvider(IInstanceConfiguration configuration, IUnicaster unicaster, IImsAddressProvider imsAddressInfoProvider)
        {
            configuration.VerifyArgumentNotNull("configuration");
            unicaster.VerifyArgumentNotNull("unicaster");
            imsAddressInfoProvider.VerifyArgumentNotNull("imsAddressInfoProvider");
            _unicaster = unicaster;
            _imsAddressProvider = imsAddressInfoProvider;
            // The timeout is read in seconds from the instance configuration and defaults to 30.
            int optionalArgument = configuration.GetOptionalArgument("login-server-response-timeout-seconds", 30);
            _loginServerResponseTimeout = TimeSpan.FromSeconds(optionalArgument);
        }

        public void Start()
        {
            _unicaster.SessionInfoRequest += unicasterSessionInfoRequest;
            _imsAddressProvider.BalanceClientCompleted += onBalanceClientComplete;
            _imsAddressProvider.LoginServerRequestErrorOccurred += onLoginServerRequestError;
        }

        /// <summary>
        /// Storing StopBalance and signaling before unsubscribing wakes a request that is still
        /// waiting, which then sets the StopBalance abort reason.
        /// </summary>
        public void Stop()
        {
            _responseResult = new TellLoginServerBalanceClientResponseResult
            {
                Case = TellLoginServerBalanceClientResponseCase.StopBalance
            };
            _responseOrErrorReceived.Set();
            _unicaster.SessionInfoRequest -= unicasterSessionInfoRequest;
            _imsAddressProvider.BalanceClientCompleted -= onBalanceClientComplete;
            _imsAddressProvider.LoginServerRequestErrorOccurred -= onLoginServerRequestError;
        }

        private void onBalanceClientComplete(object sender, BalanceClientCompleteEventArgs eventArgs)
        {
            TellLoginServerBalanceClientResponseResult tellLoginServerBalanceClientResponseResult = new TellLoginServerBalanceClientResponseResult();
            // Only an IMS server type gives a usable address; any other type is reported as
            // WrongServerTypeReturned.
            if (eventArgs.ServerType == (int)ServiceTypeExt.IMS)
            {
                tellLoginServerBalanceClientResponseResult.Case = TellLoginServerBalanceClientResponseCase.BalanceClientComplete;
                tellLoginServerBalanceClientResponseResult.Address = eventArgs.Address;
            }
            else
            {
                tellLoginServerBalanceClientResponseResult.Case = TellLoginServerBalanceClientResponseCase.WrongServerTypeReturned;
                tellLoginServerBalanceClientResponseResult.InternalError = string.Format("OnBalanceClientComplete received invalid ServiceTypeExt '{0}'. Expected ServiceTypeExt is '{1}'.", eventArgs.ServerType, ServiceTypeExt.IMS);
            }

            _responseResult = tellLoginServerBalanceClientResponseResult;
            _responseOrErrorReceived.Set();
        }

        private void onLoginServerRequestError(object sender, LoginServerRequestErrorEventArgs eventArgs)
        {
            TellLoginServerBalanceClientResponseResult tellLoginServerBalanceClientResponseResult = new TellLoginServerBalanceClientResponseResult();
            tellLoginServerBalanceClientResponseResult.Case = TellLoginServerBalanceClientResponseCase.LoginServerRequestError;
            tellLoginServerBalanceClientResponseResult.ErrorId = eventArgs.ErrorId;
            tellLoginServerBalanceClientResponseResult.ErrorMessage = eventArgs.ErrorString;
            _responseResult = tellLoginServerBalanceClientResponseResult;
            _responseOrErrorReceived.Set();
        }

        private void unicasterSessionInfoRequest(object sender, SessionInfoRequestEventArgs e)
        {
            Log.Info("UnicasterSessionInfoRequest: '{0}'; '{1}'.", sender, e);
            if (_imsAddressProvider.ShouldCancelFailover())
            {
                Log.Info("Unicaster failover canceling requested.");
                e.RequestAbortReason = SessionInfoRequestAbortReason.CancelFailover;
                return;
            }
            // Clearing the signal and the result first keeps an earlier answer from being taken as
            // the answer to this request.
            _responseOrErrorReceived.Reset();
            _responseResult = null;
            try
            {
                switch (e.Reason)
                {
                    case SessionInfoRequestReason.StartBalance:
                        retrieveClientBalanceResponse(differentLocation: false);
                        break;
                    case SessionInfoRequestReason.Failover:
                        // Asks for a different location only when the previous connection attempt
                        // failed and the last login server request did not time out. For example,
                        // a failed attempt without a timeout gives true, while a timeout gives
                        // false.
                        retrieveClientBalanceResponse(!_lastFailTimeout && !e.PreviousConnectionAttemptWasSuccessful);
                        break;
                    default:
                        Log.Error($"Unknown SessionInfoRequestReason '{e.Reason}'.");
                        return;
                }
            }
            catch (TimeoutException ex)
            {
                // No SessionInfo is set in this case, and the flag makes the next failover ask for
                // the same location.
                _lastFailTimeout = true;
                Log.Error(ex, "Login server request failed.");
                return;
            }
            catch (Exception ex)
            {
                _lastFailTimeout = false;
                // Fatal exceptions are rethrown; all others are logged, leaving SessionInfo unset.
                ex.RethrowIfFatal();
                Log.Error(ex, "Login server request failed.");
                return;
            }

            // Guards against a signal that arrived without a stored result.
            if (_responseResult == null)
            {
                Log.Error("Login server response result not set.");
                return;
            }
            switch (_responseResult.Case)
            {
                case TellLoginServerBalanceClientResponseCase.BalanceClientComplete:
                    // Works on a clone, so the shared common settings are not changed; only the
                    // host, and sometimes the port, are replaced.
                    SessionInfo sessionInfo = (SessionInfo)e.SessionCommonSettings.Clone();
                    applyBalanceClientResponse(sessionInfo);
                    e.SessionInfo = sessionInfo;
                    break;
                case TellLoginServerBalanceClientResponseCase.LoginServerRequestError:
                    // ErrorId is also looked up as a RequestStatus name for the log line.
                    Log.Error("Login server request returned an error: ErrorID={0} ({1}); Error Message='{2}'.", _responseResult.ErrorId, Enum.GetName(typeof(RequestStatus), _responseResult.ErrorId), _responseResult.ErrorMessage);
                    break;
                case TellLoginServerBalanceClientResponseCase.WrongServerTypeReturned:
                    Log.Error(_responseResult.InternalError);
                    break;
                case TellLoginServerBalanceClientResponseCase.StopBalance:
                    e.RequestAbortReason = SessionInfoRequestAbortReason.StopBalance;
                    break;
                default:
                    Log.Error("Unknown TellLoginServerBalanceClientResponseCase: {0}.", _responseResult.Case);
                    break;
            }
        }

        /// <summary>
        /// A successful wait clears _lastFailTimeout, and a timeout throws TimeoutException to
        /// unicasterSessionInfoRequest.
        /// </summary>
        private void retrieveClientBalanceResponse(bool differentLocation)
        {
            Log.Debug("retrieveClientBalanceResponse: differentLocation='{0}'.", differentLocation);
            _imsAddressProvider.TellLoginServerBalanceClient(differentLocation);
            if (!_responseOrErrorReceived.WaitOne(_loginServerResponseTimeout, true))
            {
                throw new TimeoutException(string.Format("No response received from Login Server in given time: {0}.", _loginServerResponseTimeout));
            }

            _lastFailTimeout = false;
        }

        private void applyBalanceClientResponse(SessionInfo sessionInfo)
        {
            if (trySplitAddressString(_responseResult.Address, out var addressAndPort))
            {
                sessionInfo.HostName = addressAndPort.Item1;
                sessionInfo.Port = addressAndPort.Item2;
            }
            else
            {
                sessionInfo.HostName = _responseResult.Address;
            }
        }

        /// <summary>
        /// "host:1234" gives ("host", 1234). Any other number of colon-separated parts, such as a
        /// bare host name, returns false, and the caller then uses the whole string as the host and
        /// keeps the port from the common settings.
        /// </summary>
        private bool trySplitAddressString(string address, out Tuple<string, int> addressAndPort)
        {
            addressAndPort = null;
            string[] array = address.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (array.Length != 2)
            {
                return false;
            }

            try
            {
                // A port that does not convert to an int is logged, and the method returns false.
                int item = Convert.ToInt32(array[1]);
                addressAndPort = Tuple.Create(array[0], item);
                return true;
            }
            catch (Exception innerException)
            {
                Log.Error(innerException, "[UnicasterSessionInfoProvider.trySplitAddressString] Failed to extract port from address '{0}'.", address);
                return false;
            }
        }
    }

    /// <summary>
    /// Tells unicasterSessionInfoRequest which of the stored result fields hold meaningful values.
    /// </summary>
    public enum TellLoginServerBalanceClientResponseCase
    {
        BalanceClientComplete,
        LoginServerRequestError,
        WrongServerTypeReturned,
        StopBalance
    }
}
