/*
 * Serves instrument, exchange, dialect, contributor, option series and market status metadata to
 * COM clients through one IMS data access object, and reads its timeouts from the MetadataManager
 * INI section at construction. A shared MetadataCache backs the instrument, exchange, instrument
 * list and contributor managers, while the dialect, prefix and option series managers go to IMS
 * directly. Most request methods return a request object at once, and an IMS callback completes it
 * later; they wrap their work in execute so failures reach COM as COMException. Start deserializes
 * the cache, subscribes the instrument and option series managers, hooks connection events and
 * starts the time provider, and Shutdown reverses these and serializes the cache. The connection
 * state is held in a flag and passed to the registered callback only when it flips.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Market.Client.ImsConnection;
using IMetadataProvider = DotNetComponentsLib.IMetadataProvider;
using IMetadataProviderCallback = DotNetComponentsLib.IMetadataProviderCallback;

namespace QUAREVIA.MetadataProvider
{
    /// <summary>
    /// The Guid sets the COM class identifier that clients create this object by, so it has to stay
    /// stable for clients already registered against it.
    /// </summary>
    [ComVisible(true)]
    [Guid("818B19B8-02D2-4FF6-9A29-A87544522FE9")]
    [SuppressMessage("ReSharper", "RedundantTypeArgumentsOfMethod")]
    public sealed class MetadataProvider : IMetadataProvider
    {
        /// <summary>
        /// INI section and key names read in the constructor; the two timeout keys hold whole
        /// seconds, and the consolidation key holds milliseconds.
        /// </summary>
        private const string METADATA_MANAGER_INI_SECTION_NAME = "MetadataManager";
        private const string METADATA_CACHE_EXPIRATION_PERIOD_IN_SEC = "MetadataCacheExpirationTimeoutInSec";
        private const string IMS_REQUEST_TIMEOUT_IN_SEC = "ImsRequestTimeoutInSec";
        private const string REQUEST_CONSOLIDATION_INTERVAL_MSEC = "RequestConsolidationIntervalMsec";

        /// <summary>
        /// One time source is shared by the cache and the batch aggregator; Start starts it and
        /// Shutdown disposes it.
        /// </summary>
        private readonly TimeProviderLocal _timeProvider = new TimeProviderLocal(TimeSpan.FromMilliseconds(50));

        private readonly InstrumentManager _instrumentManager;
        private readonly ExchangeManager _exchangeManager;
        private readonly InstrumentListRequestManager _instrumentListRequestManager;
        private readonly DialectUserInterfaceManager _dialectUserInterfaceManager;
        private readonly ContributorManager _contributorManager;
        private readonly InstrumentsByPrefixRequest.Manager _instrumentsByPrefixRequestManager;
        private readonly OptionSeriesManager _optionSeriesManager;
        private readonly MetadataCache _metadataCache;
        private readonly MetadataProviderComponents _components;

        /// <summary>
        /// Stays null until SetCallback is called, and connectionStatusChanged checks for null
        /// before using it; Shutdown releases it as a COM object.
        /// </summary>
        private IMetadataProviderCallback _connectionStatusCallback;
        /// <summary>
        /// Seeded from the IMS status at construction, so a later event that repeats this state is
        /// not reported.
        /// </summary>
        private bool _lastIsConnectedStatus;
        private readonly TimeSpan _imsRequestTimeout;

        public MetadataProvider()
        {
            // IMS access and INI configuration both come from this one object, and every manager
            // below shares its ImsDataAccess.
            _components = ComponentManagerAx.ComponentManagerInstance.CreateObject<MetadataProviderComponents>();

            // Missing, non-numeric, negative or zero values fall back to 24 hours; for example
            // "3600" gives one hour.
            var metadataCacheExpirationTimeout =
                convertTo(
                    _components.IniFile.GetValue(METADATA_MANAGER_INI_SECTION_NAME,
                        METADATA_CACHE_EXPIRATION_PERIOD_IN_SEC,
                        ((int) DEFAULT_METADATA_CACHE_EXPIRATION_TIMEOUT.TotalSeconds).ToString(),
                        IniFileIdentifier.Auto), DEFAULT_METADATA_CACHE_EXPIRATION_TIMEOUT);
            // Read the same way as the cache timeout and then handed to every manager, so "0" or
            // "abc" gives the 5 minute default.
            _imsRequestTimeout = convertTo(_components.IniFile.GetValue(METADATA_MANAGER_INI_SECTION_NAME,
                    IMS_REQUEST_TIMEOUT_IN_SEC, ((int) DEFAULT_IMS_REQUEST_TIMEOUT.TotalSeconds).ToString(),
                    IniFileIdentifier.Auto),
                DEFAULT_IMS_REQUEST_TIMEOUT);
            // Parsed directly as milliseconds without the zero check of convertTo, so "0" yields
            // TimeSpan.Zero while "abc" or "-1" yields 200 ms.
            var requestConsolidationInterval =
                uint.TryParse(
                    _components.IniFile.GetValue(METADATA_MANAGER_INI_SECTION_NAME, REQUEST_CONSOLIDATION_INTERVAL_MSEC,
                        ((int) REQUEST_CONSOLIDATION_INTERVAL_DEFAULT.TotalMilliseconds).ToString(),
                        IniFileIdentifier.Auto),
                    out var requestConsolidationIntervalInMs)
                    ? TimeSpan.FromMilliseconds(requestConsolidationIntervalInMs)
                    : REQUEST_CONSOLIDATION_INTERVAL_DEFAULT;

            Log.Info($"[MetadataProvider.MetadataProvider] Metadata cache expiration timeout {metadataCacheExpirationTimeout}, " +
                     $"IMS request timeout {_imsRequestTimeout}, " +
                     $"Request consolidation interval {requestConsolidationInterval}");

            // This cache is handed to four managers, so ClearCache and
            // RemoveInstrumentIdsFromCache affect what all of them return.
            _metadataCache = new MetadataCache(_timeProvider, metadataCacheExpirationTimeout);
            // Only the instrument manager receives this aggregator and the consolidation interval;
            // the other managers get the IMS timeout alone.
            var instrumentResolutionRequestAggregator =
                new BatchInstrumentResolutionRequestAggregator(_timeProvider, _components.ImsDataAccess,
                    _imsRequestTimeout,
                    requestConsolidationInterval, 1000u);
            _instrumentManager = new InstrumentManager(_components.ImsDataAccess, _metadataCache,
                instrumentResolutionRequestAggregator);
            _exchangeManager = new ExchangeManager(_components.ImsDataAccess, _metadataCache, _imsRequestTimeout);
            _instrumentListRequestManager =
                new InstrumentListRequestManager(_components.ImsDataAccess, _metadataCache, _imsRequestTimeout);
            _dialectUserInterfaceManager =
                new DialectUserInterfaceManager(_components.ImsDataAccess, _imsRequestTimeout);
            _contributorManager = new ContributorManager(_components.ImsDataAccess, _metadataCache,
                _imsRequestTimeout);
            _instrumentsByPrefixRequestManager = new InstrumentsByPrefixRequest.Manager(_components.ImsDataAccess,
                _imsRequestTimeout);
            _optionSeriesManager = new OptionSeriesManager(_components.ImsDataAccess, _imsRequestTimeout);

            // An initial snapshot, because IsConnected must answer before any status change event
            // has arrived.
            _lastIsConnectedStatus = _components.ImsDataAccess.ConnectionStatus == ConnectionStatus.ksConnected;
        }

        void IMetadataProvider.ClearCache()
        {
            _metadataCache.Reset();
        }

        DotNetComponentsLib.IExchangeListRequest IMetadataProvider.GetExchangeList(int requestId)
        {
            return execute(() => _exchangeManager.GetExchangeList(requestId));
        }

        DotNetComponentsLib.IFuturesContractInfoRequest IMetadataProvider.GetFuturesContractInfo(int requestId,
            string[] futuresList, DotNetComponentsLib.InstrumentInfoRequestParams requestParams)
        {
            return execute(() => _instrumentManager.GetFuturesContractInfo(requestId, futuresList, requestParams));
        }

        DotNetComponentsLib.IInstrumentInfoRequest IMetadataProvider.GetInstrumentInfo(int requestId,
            string[] instrumentList, DotNetComponentsLib.InstrumentInfoRequestParams requestParams)
        {
            return execute(() => _instrumentManager.GetInstrumentInfo(requestId, instrumentList, requestParams));
        }

        DotNetComponentsLib.IInstrumentListRequest IMetadataProvider.GetInstrumentList(int requestId, int exchangeId,
            int contractType)
        {
            // The int from COM is cast straight to contracttype, so any value reaches the manager
            // unchanged.
            return execute(() => _instrumentListRequestManager.GetInstrumentList(requestId, exchangeId,
                (DotNetComponentsLib.contracttype) contractType));
        }

        DotNetComponentsLib.IDialectUserInterfaceInfoRequest IMetadataProvider.GetDialectUserInterfaceData(
            int requestId, byte dialectCode, string knownRevision)
        {
            return execute(() =>
                _dialectUserInterfaceManager.GetDialectUserInterfaceInfo(requestId, dialectCode, knownRevision));
        }

        DotNetComponentsLib.IMarketStatusMappingMetadataRequest IMetadataProvider.GetMarketStatusMappingMetadata(
            int requestId)
        {
            Log.Info($"[MetadataProvider.GetMarketStatusMappingMetadata] requestId={requestId}");
            var request =
                new MarketStatusMappingMetadataRequest(requestId);

            return execute(() =>
            {
                // The request is returned at once; this lambda runs later with either a response
                // or an error string and completes the request exactly one way.
                _components.ImsDataAccess.RequestMarketStatusMetadata(
                    (response, error) =>
                    {
                        // A null response means failure; an empty error text is replaced by a
                        // fixed message so OnError always gets a description.
                        if (response == null)
                        {
                            request.OnError(string.IsNullOrEmpty(error)
                                ? "MarketStatusMappingMetadataRequest failed"
                                : error);
                            return;
                        }

                        // A response without the mapping dictionary is treated as an error and not
                        // as an empty result.
                        if (response.Metadata == null || response.Metadata.HeSrcMarketStatusMappingMetadatas == null)
                        {
                            request.OnError("Null MarketStatusMappingMetadata received.");
                            return;
                        }

                        var result =
                            response.Metadata.HeSrcMarketStatusMappingMetadatas.Values;

                        Log.Info(
                            $"[MetadataProvider.GetMarketStatusMappingMetadata.onResponse] count={result.Count}");
                        // The receive time is stamped before OnResponse, so it is already set when
                        // the request is completed.
                        request.SetResponseReceivedTime();
                        request.OnResponse(result);
                    },
                    _imsRequestTimeout);
                return request;
            });
        }

        public DotNetComponentsLib.IContributorInfoRequest GetContributorInfo(int i_requestId)
        {
            return execute(() => _contributorManager.MakeRequest(i_requestId));
        }

        public void RemoveInstrumentIdsFromCache(int[] instrumentIds)
        {
            execute(() =>
            {
                // A null instrumentIds makes Select throw inside execute, which turns it into a
                // COMException; an empty array logs "[]".
                var instrumentIdsStr = string.Join(",", instrumentIds.Select(id => id.ToString()));
                Log.Info($"[MetadataProvider.RemoveInstrumentIdsFromCache] instrumentIds=[{instrumentIdsStr}]");
                _metadataCache.RemoveInstrumentIds(instrumentIds);
            });
        }

        public DotNetComponentsLib.IDialectMetadataRequest GetDialectMetadata(int requestId, byte dialectCode)
        {
            Log.Info($"[MetadataProvider.GetDialectMetadata] Id={requestId}, dialect={dialectCode}");

            return execute(() =>
            {
                var request = new DialectMetadataRequest(requestId, dialectCode);
                // The sent time is stamped before the IMS call, so it is already set if the
                // response arrives quickly.
                request.SetRequestSentTime();
                _components.ImsDataAccess.RequestDialectMetadata(
                    dialectCode,
                    request.OnResponse,
                    _imsRequestTimeout);
                return request;
            });
        }

        public DotNetComponentsLib.IMarketDataTagRequest GetMarketDataTag(int requestId)
        {
            Log.Info($"[MetadataProvider.GetMarketDataTag] requestId={requestId}");

            return execute(() =>
            {
                var request = new MarketDataTagRequest(requestId);
                request.SetRequestSentTime();
                _components.ImsDataAccess.RequestMarketDataTag(request.OnResponse, _imsRequestTimeout);

                return request;
            });
        }

        DotNetComponentsLib.IInstrumentInfoRequest IMetadataProvider.GetInstrumentsByPrefix(int requestId,
            DotNetComponentsLib.InstrumentsByPrefixRequestParams requestParams)
        {
            return execute(() => _instrumentsByPrefixRequestManager.MakeRequest(requestId, requestParams));
        }

        DotNetComponentsLib.IOptionSeriesRequest IMetadataProvider.GetOptionSeries(int requestId, int underlyingId)
        {
            return execute(() => _optionSeriesManager.MakeRequest(requestId, underlyingId));
        }

        /// <summary>
        /// Returns the cached flag, which changes only after Start subscribes to connection events;
        /// before that it holds the construction-time state.
        /// </summary>
        bool IMetadataProvider.IsConnected()
        {
            return _lastIsConnectedStatus;
        }

        void IMetadataProvider.Shutdown()
        {
            // Teardown runs in reverse of Start: the time provider stops first, then both managers
            // unsubscribe, the cache is serialized, the event handler is detached and the callback
            // is released.
            Log.Info("[MetadataProvider.Shutdown]");

            _timeProvider.Dispose();
            _optionSeriesManager.Unsubscribe();
            _instrumentManager.Unsubscribe();

            _metadataCache.Serialize();
            _components.ImsDataAccess.ConnectionStatusChanged -= connectionStatusChanged;
            RcwProxy.Release(_connectionStatusCallback);
        }

        void IMetadataProvider.Start()
        {
            Log.Info("[MetadataProvider.Start]");
            // The cache is restored before the managers subscribe, and the connection handler and
            // time provider are started last.
            _metadataCache.Deserialize();
            _instrumentManager.Subscribe();
            _optionSeriesManager.Subscribe();

            _components.ImsDataAccess.ConnectionStatusChanged += connectionStatusChanged;
            _timeProvider.Start();
        }

        void IMetadataProvider.SetCallback(IMetadataProviderCallback callback)
        {
            // Replaces any earlier callback without releasing it; only the callback held at
            // Shutdown is released.
            _connectionStatusCallback = callback;
        }

        private void connectionStatusChanged(object sender, ConnectionStatusEventArgs e)
        {
            // Any status other than ksConnected counts as disconnected, so a move between two
            // non-connected states is not reported.
            var isConnected = e.ConnectionStatus == ConnectionStatus.ksConnected;
            if (_lastIsConnectedStatus == isConnected)
            {
                return;
            }

            // The flag is updated before the callback runs, so IsConnected already returns the new
            // state inside the callback.
            _lastIsConnectedStatus = isConnected;
            if (_connectionStatusCallback != null)
            {
                _connectionStatusCallback.OnConnectionStatusChanged(_lastIsConnectedStatus);
            }
        }

        /// <summary>
        /// These defaults also serve as the INI default strings: "86400" seconds, "300" seconds and
        /// "200" milliseconds.
        /// </summary>
        private static readonly TimeSpan DEFAULT_METADATA_CACHE_EXPIRATION_TIMEOUT =
            TimeSpan.FromHours(24);

        private static readonly TimeSpan DEFAULT_IMS_REQUEST_TIMEOUT = TimeSpan.FromMinutes(5);
        private static readonly TimeSpan REQUEST_CONSOLIDATION_INTERVAL_DEFAULT = TimeSpan.FromMilliseconds(200);

        /// <summary>
        /// Treats the text as whole seconds: "120" gives two minutes, while zero, negatives, empty
        /// text or null give defaultValue.
        /// </summary>
        private static TimeSpan convertTo(string timespan, TimeSpan defaultValue)
        {
            if (!uint.TryParse(timespan, out var value) || value == 0)
            {
                return defaultValue;
            }

            return TimeSpan.FromSeconds(value);
        }

        /// <summary>
        /// Logs any exception and rethrows it as a COMException that carries the original message
        /// and keeps the original as the inner exception, so COM callers see a failure HRESULT.
        /// </summary>
        private static T execute<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                throw new COMException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Overload for operations that return nothing, such as cache removal, with the same
        /// logging and wrapping.
        /// </summary>
        private static void execute(Action func)
        {
            try
            {
                func();
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                throw new COMException(exception.Message, exception);
            }
        }
    }
}
