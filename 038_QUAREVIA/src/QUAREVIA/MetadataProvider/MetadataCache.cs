/*
 * Keeps metadata in memory: instruments, commodities, currencies, prefixes, liquidity bands,
 * exchange and contributor lists, per-exchange instrument id lists and symbol resolutions. Each
 * value is stamped with the UTC time it was stored, and anything older than the expiration period
 * is treated as absent. Setters stamp values through the injected time provider, and every getter
 * passes entries through isDataObsolete, so expiry is checked on read. Serialize writes every
 * still-fresh entry except symbol resolutions to one file as a version byte followed by
 * length-prefixed sections. Deserialize reads that file back, drops stale entries and keeps keyed
 * entries already in memory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using QUAREVIA.Market.Domain.Metadata.Instrument;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;
using DotNetComponentsLib;

namespace QUAREVIA.MetadataProvider
{
    /// <summary>
    /// Provides cache service for metadata objects.
    /// </summary>
    public sealed class MetadataCache
    {
        #region Serialization versions

        /// <summary>
        /// Versions 0 to 2 are recognised only so that deserialize can discard them; versions 3 and
        /// 4 are parsed, and version 4 is the one that serialize writes.
        /// </summary>
        private const byte SERIALIZATION_VERSION_0 = 0;
        private const byte SERIALIZATION_VERSION_1 = 1;
        private const byte SERIALIZATION_VERSION_2 = 2;
        private const byte SERIALIZATION_VERSION_3 = 3;
        private const byte SERIALIZATION_VERSION_4 = 4;
        /// <summary>
        /// Written as the first byte of the cache file. Raising it needs a matching case in
        /// deserialize and a reader method that consumes the sections in the exact order serialize
        /// writes them.
        /// </summary>
        private const byte CURRENT_SERIALIZATION_VERSION = SERIALIZATION_VERSION_4;

        #endregion Serialization versions

        /// <summary>
        /// Cached outcome of resolving a proposed symbol: either a successful instrument id with
        /// response flags, or a non-success status with no id.
        /// </summary>
        public class InstrumentResolution
        {
            public InstrumentResolution(int instrumentId, ResolutionResponseFlags responseFlags)
            {
                InstrumentId = instrumentId;
                ResponseFlags = responseFlags;
                Status = InstrumentResolutionResult.Success;
            }

            /// <summary>
            /// Non-success form: InstrumentId is set to -1 and the flags to 0, so callers must
            /// check Status before they use the id.
            /// </summary>
            public InstrumentResolution(InstrumentResolutionResult status)
            {
                InstrumentId = -1;
                ResponseFlags = 0;
                Status = status;
            }

            public readonly int InstrumentId;
            public readonly ResolutionResponseFlags ResponseFlags;
            public readonly InstrumentResolutionResult Status;
        }

        /// <summary>
        /// Joined to the temp directory by the public constructor, so every instance built that way
        /// reads and writes this same file.
        /// </summary>
        private const string METADATA_FILE_NAME = "InstrumentMetadata.cache";

        private readonly ITimeProvider _timeProvider;
        private readonly string _metadataFilePath;
        /// <summary>
        /// Age beyond which an entry counts as obsolete; isDataObsolete compares against it with a
        /// strict greater-than.
        /// </summary>
        private readonly TimeSpan _expirationTimeout;

        /// <summary>
        /// Replaced as a whole list by SetExchanges; null means nothing is cached or the list was
        /// cleared.
        /// </summary>
        private TimedData<IList<IExchangeMetadata>> _exchanges;
        private TimedData<IList<IContributorMetadata>> _contributors;

        /// <summary>
        /// Instrument ids listed per exchange and contract spec type, keyed by that pair of values.
        /// </summary>
        private readonly ConcurrentDictionary<Pair<int, CSpecType>, TimedData<IList<int>>> _instrumentsByExchange =
            new ConcurrentDictionary<Pair<int, CSpecType>, TimedData<IList<int>>>();

        private readonly ConcurrentDictionary<int, TimedData<ICommodityMetadata>> _commodities =
            new ConcurrentDictionary<int, TimedData<ICommodityMetadata>>();

        private readonly ConcurrentDictionary<int, TimedData<IInstrumentMetadata>> _instruments =
            new ConcurrentDictionary<int, TimedData<IInstrumentMetadata>>();

        private readonly ConcurrentDictionary<int, TimedData<ICurrencyMetadata>> _currencies =
            new ConcurrentDictionary<int, TimedData<ICurrencyMetadata>>();

        private readonly ConcurrentDictionary<int, TimedData<PrefixMetadata>> _prefixes =
            new ConcurrentDictionary<int, TimedData<PrefixMetadata>>();

        /// <summary>
        /// Resolutions keyed by symbol plus request parameters; serialize does not write this
        /// dictionary, so these entries exist only in memory.
        /// </summary>
        private readonly ConcurrentDictionary<Tuple<string, InstrumentInfoRequestParams>, TimedData<InstrumentResolution>>
            _instrumentResolutions =
                new ConcurrentDictionary<Tuple<string, InstrumentInfoRequestParams>, TimedData<InstrumentResolution>>();

        /// <summary>
        /// Keyed by int although the public methods take short ids; the short keys widen implicitly
        /// on store and lookup.
        /// </summary>
        private readonly ConcurrentDictionary<int, TimedData<LiquidityBandMetadata>> _liquidityBands =
            new ConcurrentDictionary<int, TimedData<LiquidityBandMetadata>>();

        /// <summary>
        /// Stores the cache file under DomainEnvironment.TempDirectory.
        /// </summary>
        public MetadataCache(ITimeProvider timeProvider, TimeSpan expirationPeriod)
            : this(
                timeProvider,
                Path.Combine(DomainEnvironment.TempDirectory, METADATA_FILE_NAME),
                expirationPeriod)
        {
        }

        /// <summary>
        /// All three arguments are checked; a zero or negative expiration period is rejected
        /// through VerifyArgument.
        /// </summary>
        internal MetadataCache(ITimeProvider timeProvider, string metadataPath, TimeSpan expirationPeriod)
        {
            _timeProvider = timeProvider.EnsureArgumentNotNull("timeProvider");
            _metadataFilePath = metadataPath.EnsureArgumentNotNullOrEmpty("metadataPath");
            QUAREVIAUtils.VerifyArgument(expirationPeriod.CompareTo(TimeSpan.Zero) > 0,
                "expirationPeriod is zero or negative timespan");
            _expirationTimeout = expirationPeriod;
        }

        public IList<IContributorMetadata> Contributors
        {
            get
            {
                // Returns null both when nothing is stored and when the stored list is stale;
                // unlike GetExchanges, this getter leaves the stale list in the field.
                return _contributors != null && !isDataObsolete(_contributors) ? _contributors.Data : null;
            }
            set
            {
                value.VerifyArgumentNotNull("value");
                // An empty list clears the cache instead of storing an empty timed value, so a
                // later get returns null.
                _contributors = value.Count == 0
                    ? null
                    : new TimedData<IList<IContributorMetadata>>(_timeProvider.GetUTCTime(), value);
            }
        }

        public IList<IExchangeMetadata> GetExchanges()
        {
            if (_exchanges == null || isDataObsolete(_exchanges))
            {
                // Dropping the stale list here lets IsEmpty report true afterwards.
                _exchanges = null;
                return null;
            }

            return _exchanges.Data;
        }

        public void SetExchanges(IDictionary<int, IExchangeMetadata> exchanges)
        {
            exchanges.VerifyArgumentNotNull("exchanges");
            if (exchanges.Count == 0)
            {
                _exchanges = null;
            }
            else
            {
                // Only the values are kept and the dictionary keys are discarded; list order
                // follows the dictionary's enumeration order.
                _exchanges = new TimedData<IList<IExchangeMetadata>>(_timeProvider.GetUTCTime(), exchanges.Values.ToList());
            }
        }

        public bool TryGetInstrument(int id, out IInstrumentMetadata instrument)
        {
            // Returns false for missing or stale entries; for a stale entry the out value still
            // holds the expired data (see tryGetCachedData).
            return tryGetCachedData(_instruments, id, out instrument);
        }

        public bool TryGetCommodity(int id, out ICommodityMetadata commodity)
        {
            return tryGetCachedData(_commodities, id, out commodity);
        }

        public bool TryGetCurrency(int id, out ICurrencyMetadata currency)
        {
            return tryGetCachedData(_currencies, id, out currency);
        }

        public bool TryGetPrefix(int id, out PrefixMetadata prefix)
        {
            return tryGetCachedData(_prefixes, id, out prefix);
        }

        public bool TryGetLiquidityBand(short id, out LiquidityBandMetadata liquidityBand)
        {
            // The short id widens to the int key used by the dictionary.
            return tryGetCachedData(_liquidityBands, id, out liquidityBand);
        }

        public IList<int> GetInstrumentsIds(int exchangeId, CSpecType cspecType)
        {
            var key = new Pair<int, CSpecType>(exchangeId, cspecType);
            TimedData<IList<int>> instruments;
            // A missing entry and a stale entry both yield a new empty list, which callers cannot
            // tell apart from an empty list that was stored.
            if (!_instrumentsByExchange.TryGetValue(key, out instruments) || isDataObsolete(instruments))
            {
                IList<int> empty = new List<int>();
                return empty;
            }

            return instruments.Data;
        }

        public void SetInstrumentsIds(int exchangeId, CSpecType cspecType, IList<int> instruments)
        {
            instruments.VerifyArgumentNotNull("instruments");
            var key = new Pair<int, CSpecType>(exchangeId, cspecType);
            // Overwrites any previous list for the pair and restarts its age.
            _instrumentsByExchange[key] = new TimedData<IList<int>>(_timeProvider.GetUTCTime(), instruments);
        }

        public Dictionary<int, ICommodityMetadata> GetCommodities(IList<int> ids, out IList<int> missedIds)
        {
            // Splits the requested ids into hits and misses so the caller can fetch only the
            // misses; for example, ids [1, 2, 3] with 2 stale give result {1, 3} and missedIds
            // [2].
            return getCachedData(ids, _commodities, out missedIds);
        }

        public void SetCommodities(IDictionary<int, ICommodityMetadata> commodityMetadata)
        {
            commodityMetadata.VerifyArgumentNotNull("commodityMetadata");
            foreach (var kvp in commodityMetadata)
            {
                // The time is read once per item, so items stored in one call may carry slightly
                // different timestamps.
                _commodities[kvp.Key] = new TimedData<ICommodityMetadata>(_timeProvider.GetUTCTime(), kvp.Value);
            }
        }

        public Dictionary<int, IInstrumentMetadata> GetInstruments(IList<int> ids, out IList<int> missedIds)
        {
            return getCachedData(ids, _instruments, out missedIds);
        }

        public void SetInstruments(IDictionary<int, IInstrumentMetadata> instrumentMetadata)
        {
            instrumentMetadata.VerifyArgumentNotNull("instrumentMetadata");
            foreach (var kvp in instrumentMetadata)
            {
                var enrichedInstrumentMetadata = kvp.Value;
                // Save dialect metadata; clone instrument metadata to avoid modification of the same instance in the cache
                var dialectMetadata = TryGetInstrument(kvp.Key, out var existingData) ? existingData?.DialectSymbolMetadatas : null;
                if (dialectMetadata != null && dialectMetadata.Count > 0)
                {
                    // Cloning happens only when a merge is needed, which leaves the caller's
                    // instance unchanged; the incoming object must implement ICloneable in that
                    // case.
                    enrichedInstrumentMetadata = (IInstrumentMetadata)((ICloneable)enrichedInstrumentMetadata).Clone();
                    // Example: the cached entry has dialects A and B and the update carries only
                    // B; the clone keeps the update's B and gains the cached A.
                    foreach (var dm in dialectMetadata)
                    {
                        // Do not overwrite dialect metadata that has arrived in an update
                        if (enrichedInstrumentMetadata.GetDialectSymbolMetadata(dm.DialectCode) is null)
                            enrichedInstrumentMetadata.ApplyDialectSymbolMetadata(dm.DialectCode, dm);
                    }
                }

                // Stored with a fresh timestamp, so the merged entry's age restarts.
                _instruments[kvp.Key] = new TimedData<IInstrumentMetadata>(_timeProvider.GetUTCTime(), enrichedInstrumentMetadata);
            }
        }

        public void SetCurrencies(IDictionary<int, ICurrencyMetadata> currencyMetadata)
        {
            currencyMetadata.VerifyArgumentNotNull("currencyMetadata");
            foreach (var kvp in currencyMetadata)
            {
                _currencies[kvp.Key] = new TimedData<ICurrencyMetadata>(_timeProvider.GetUTCTime(), kvp.Value);
            }
        }

        public void SetPrefixes(IDictionary<int, PrefixMetadata> prefixMetadata)
        {
            prefixMetadata.VerifyArgumentNotNull("prefixMetadata");
            foreach (var kvp in prefixMetadata)
            {
                _prefixes[kvp.Key] = new TimedData<PrefixMetadata>(_timeProvider.GetUTCTime(), kvp.Value);
            }
        }

        public void SetLiquidityBands(IDictionary<short, LiquidityBandMetadata> liquidityBands)
        {
            liquidityBands.VerifyArgumentNotNull("liquidityBands");
            foreach (var kvp in liquidityBands)
            {
                _liquidityBands[kvp.Key] = new TimedData<LiquidityBandMetadata>(_timeProvider.GetUTCTime(), kvp.Value);
            }
        }

        public bool TryGetInstrumentResolution(string proposedSymbol, InstrumentInfoRequestParams requestParams,
            out InstrumentResolution resolution)
        {
            // A null or empty symbol is rejected here, although the key builder would map null to
            // an empty string.
            proposedSymbol.VerifyArgumentNotNullOrEmpty("proposedSymbol");

            var key = makeInstrumentResolutionCacheKey(proposedSymbol, requestParams);
            TimedData<InstrumentResolution> resolutionData;
            // The out value receives the stored resolution even when it is stale; only the return
            // value says whether it may be used.
            resolution = _instrumentResolutions.TryGetValue(key, out resolutionData) ? resolutionData.Data : null;
            return resolution != null && !isDataObsolete(resolutionData);
        }

        public void RemoveInstrumentResolution(string proposedSymbol, InstrumentInfoRequestParams requestParams)
        {
            Log.Debug("[MetadataCache.RemoveInstrumentResolution] '{0}'.", proposedSymbol);
            var key = makeInstrumentResolutionCacheKey(proposedSymbol, requestParams);
            TimedData<InstrumentResolution> removed;
            // A key that is not present is ignored.
            _instrumentResolutions.TryRemove(key, out removed);
        }

        public void RemoveInstrumentIds(IEnumerable<int> instrumentIds)
        {
            // A HashSet gives a quick membership test for each resolution; a null argument throws
            // from the HashSet constructor.
            var ids = new HashSet<int>(instrumentIds);
            // Iterates a snapshot array and removes entries by key. Only resolutions are removed;
            // instrument metadata cached under the same ids stays.
            foreach (var pair in _instrumentResolutions.ToArray())
            {
                var resolution = pair.Value.Data;
                // Non-success resolutions carry id -1, so they match only when -1 is among the ids
                // passed in.
                if (resolution != null && ids.Contains(resolution.InstrumentId))
                {
                    TimedData<InstrumentResolution> removed;
                    _instrumentResolutions.TryRemove(pair.Key, out removed);
                }
            }
        }

        public void SetInstrumentResolution(string proposedSymbol, InstrumentInfoRequestParams requestParams,
            InstrumentResolution resolution)
        {
            proposedSymbol.VerifyArgumentNotNullOrEmpty("proposedSymbol");
            var key = makeInstrumentResolutionCacheKey(proposedSymbol, requestParams);
            _instrumentResolutions[key] = new TimedData<InstrumentResolution>(_timeProvider.GetUTCTime(), resolution);
        }

        private static Tuple<string, InstrumentInfoRequestParams> makeInstrumentResolutionCacheKey(
            string proposedSymbol, InstrumentInfoRequestParams requestParams)
        {
            // Writes empty strings into requestParams in place of null preference strings before
            // it becomes part of the key.
            requestParams.PreferredCountries = requestParams.PreferredCountries ?? "";
            requestParams.PreferredTypes = requestParams.PreferredTypes ?? "";

            return Tuple.Create(proposedSymbol ?? "", requestParams);
        }

        public void SetInstrumentId(string proposedSymbol, InstrumentInfoRequestParams requestParams, int instrumentId)
        {
            // Stores a successful resolution with no response flags.
            SetInstrumentResolution(proposedSymbol, requestParams,
                new InstrumentResolution(instrumentId, 0));
        }

        /// <summary>
        /// Clears memory only; the cache file on disk stays as it is until the next Serialize
        /// overwrites it.
        /// </summary>
        public void Reset()
        {
            _contributors = null;
            _exchanges = null;

            _instrumentsByExchange.Clear();
            _commodities.Clear();
            _prefixes.Clear();
            _instruments.Clear();
            _currencies.Clear();
            _instrumentResolutions.Clear();
            _liquidityBands.Clear();
        }

        internal bool IsEmpty()
        {
            // Checks only whether entries are present, not whether they are fresh: stale entries
            // still count as content.
            return _instrumentsByExchange.IsEmpty &&
                _commodities.IsEmpty &&
                _prefixes.IsEmpty &&
                _instruments.IsEmpty &&
                _currencies.IsEmpty &&
                _instrumentResolutions.IsEmpty &&
                _liquidityBands.IsEmpty &&
                _contributors == null &&
                _exchanges == null;
        }

        public void Deserialize()
        {
            // When the file is absent, the event is logged at info level and the cache is left
            // unchanged.
            if (!File.Exists(_metadataFilePath))
            {
                Log.Info("File: {0} doesn't exist.", _metadataFilePath);
                return;
            }

            try
            {
                byte[] buffer;
                // The whole file is read into memory before any parsing starts.
                using (Stream file = new FileStream(_metadataFilePath, FileMode.Open))
                {
                    long length = file.Length;
                    buffer = new byte[length];
                    file.Read(buffer, 0, (int)length);
                }

                var reader = new BitReader(buffer);
                // Entries are merged into the current stores; versions 3 and 4 are read without a
                // Reset first.
                deserialize(reader);
            }
            catch (Exception e)
            {
                // Any exception, including a malformed file or an unsupported version, is logged
                // and swallowed; entries added before the failure remain in the cache.
                Log.Error(e, "[MetadataCache.Deserialize] Deserialization failed.");
            }
        }

        public void Serialize()
        {
            try
            {
                // Bytes are fully encoded before the file is opened, so an encoding failure leaves
                // the existing file as it is; FileMode.Create then creates the file or truncates
                // it.
                IBitWriter writer = new BitWriter();
                serialize(writer);
                using (Stream file = new FileStream(_metadataFilePath, FileMode.Create))
                {
                    file.Write(writer.Bytes, 0, writer.Bytes.Length);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "[MetadataCache.Serialize] Serialization failed.");
            }
        }

        private bool isDataObsolete<T>(TimedData<T> data)
        {
            // Strict greater-than: with a 10-minute timeout, an entry stored at 10:00:00 is still
            // fresh at 10:10:00 and obsolete at 10:10:01. The current time is read on every call.
            return _timeProvider.GetUTCTime() - data.Timestamp > _expirationTimeout;
        }

        private bool tryGetCachedData<T>(ConcurrentDictionary<int, TimedData<T>> cache, int id, out T data)
            where T : class
        {
            TimedData<T> timedData;
            // default(T) is null because T is constrained to a class.
            data = cache.TryGetValue(id, out timedData) ? timedData.Data : default(T);

            // A stored null counts as a miss, the same as a missing key.
            return data != null && !isDataObsolete(timedData);
        }

        private Dictionary<int, T> getCachedData<T>(IEnumerable<int> ids, ConcurrentDictionary<int, TimedData<T>> cache,
            out IList<int> missedIds) where T : class
        {
            // Null ids are rejected; a missing id is listed in missedIds rather than causing an
            // error.
            ids.VerifyArgumentNotNull("ids");
            cache.VerifyArgumentNotNull("cache");

            missedIds = new List<int>();
            var result = new Dictionary<int, T>();
            foreach (var id in ids)
            {
                T data;
                if (tryGetCachedData(cache, id, out data))
                {
                    result[id] = data;
                }
                else
                {
                    missedIds.Add(id);
                }
            }

            return result;
        }

        /// <summary>
        /// The section order is fixed: commodities, instruments, currencies, exchanges, instruments
        /// by exchange, prefixes, contributors, liquidity bands. deserializeVersion3 and
        /// deserializeVersion4 read the sections in exactly this order.
        /// </summary>
        private void serialize(IBitWriter writer)
        {
            writer.WriteByte(CURRENT_SERIALIZATION_VERSION);

            serializeCachedMetadata(writer, _commodities.Values);

            serializeCachedMetadata(writer, _instruments.Values);

            // Currencies
            serializeCachedMetadata(writer, _currencies.Values);

            // Exchanges
            serializeList(writer, _exchanges);

            // Each entry is written with its key, because the key pair is not contained in the
            // stored value.
            serializeCachedResolutionResults(writer, _instrumentsByExchange,
                serializeInstrumentByExchange);

            // Prefixes
            serializeCachedMetadata(writer, _prefixes.Values);

            // Contributors
            serializeList(writer, _contributors);

            // Liquidity bands
            serializeCachedMetadata(writer, _liquidityBands.Values);
        }

        private void deserialize(IBitReader reader)
        {
            var version = reader.ReadByte();
            switch (version)
            {
                case SERIALIZATION_VERSION_0:
                case SERIALIZATION_VERSION_1:
                case SERIALIZATION_VERSION_2:
                {
                    // Older versions are not parsed: the in-memory cache is cleared and the
                    // remaining bytes are ignored.
                    Reset();
                }
                break;
                case SERIALIZATION_VERSION_3:
                {
                    deserializeVersion3(reader);
                }
                break;
                case SERIALIZATION_VERSION_4:
                {
                    deserializeVersion4(reader);
                }
                break;
                default:
                {
                    // The unsupported version is reported through Verify(false, ...); whatever
                    // that raises is caught and logged by Deserialize.
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0}.", version);
                }
                break;
            }
        }

        /// <summary>
        /// The version 3 layout has seven sections and no liquidity band section.
        /// </summary>
        private void deserializeVersion3(IBitReader reader)
        {
            // Commodities
            deserializeCachedMetadata(reader, _commodities, metadata => metadata.CommodityId);

            // Instruments
            deserializeCachedMetadata(reader, _instruments, metadata => metadata.InstrumentId);

            // Currencies
            deserializeCachedMetadata(reader, _currencies, metadata => metadata.CurrencyId);

            // Exchanges
            deserializeList(reader, ref _exchanges);

            deserializeCachedResolutionResults(reader, _instrumentsByExchange, deserializeInstumentByExchange);

            // Prefixes
            deserializeCachedMetadata(reader, _prefixes, metadata => metadata.SymbolPrefixKey);

            // Contributors
            deserializeList(reader, ref _contributors);
        }

        /// <summary>
        /// Version 4 is the version 3 layout followed by one liquidity band section.
        /// </summary>
        private void deserializeVersion4(IBitReader reader)
        {
            // Parse all versions 3 serialized items
            deserializeVersion3(reader);

            // Liquidity bands
            deserializeCachedMetadata(reader, _liquidityBands, metadata => metadata.LiquidityBandId);
        }

        /// <summary>
        /// Each section is written as one counted byte array holding a list, so that a reader can
        /// take exactly that section's bytes with ReadCountedByteArray.
        /// </summary>
        private void serializeCachedMetadata<T>(IBitWriter writer,
            IEnumerable<TimedData<T>> metadata) where T : ISerializable
        {
            // Stale entries are dropped at write time as well as at read time.
            var validMetadata = metadata.Where(timedData => valid(timedData)).ToList();
            IBitWriter itemsWriter = new BitWriter();
            itemsWriter.WriteListOfT(
                (archive, item) => item.Serialize(archive, serialize<T>),
                validMetadata);
            writer.WriteCountedByteArray(itemsWriter.Bytes);
        }

        private void deserializeCachedMetadata<T>(IBitReader reader,
            ConcurrentDictionary<int, TimedData<T>> metadata, GetMetadataIdDelegate<T> getMetadataId)
            where T : class, ISerializable
        {
            IBitReader itemsReader = new BitReader(reader.ReadCountedByteArray());
            var dataList = itemsReader.ReadListOfT(archive => new TimedData<T>(archive, deserialize<T>));
            foreach (var data in dataList)
            {
                if (!isDataObsolete(data))
                {
                    // The key is taken from the payload, because the section stores values without
                    // keys. TryAdd keeps an entry already in memory on a duplicate key, so a value
                    // from the file never overwrites one that is already cached.
                    metadata.TryAdd(getMetadataId(data.Data), data);
                }
            }
        }

        private void serializeCachedResolutionResults<TKey, TValue>(IBitWriter writer,
            ConcurrentDictionary<TKey, TimedData<TValue>> resolutionResultsContainer,
            ArchiveUtils.SerializeDelegate<KeyValuePair<TKey, TimedData<TValue>>> serializeItem)
        {
            // Takes a snapshot list of the fresh entries before encoding them.
            var validResults = resolutionResultsContainer.Where(item => !isDataObsolete(item.Value)).ToList();

            IBitWriter itemsWriter = new BitWriter();
            itemsWriter.WriteListOfT(serializeItem, validResults);
            writer.WriteCountedByteArray(itemsWriter.Bytes);
        }

        private void deserializeCachedResolutionResults<TKey, TValue>(IBitReader reader,
            ConcurrentDictionary<TKey, TimedData<TValue>> resolutionResultsContainer,
            ArchiveUtils.DeserializeDelegate<KeyValuePair<TKey, TimedData<TValue>>> deserializeItem)
        {
            IBitReader itemsReader = new BitReader(reader.ReadCountedByteArray());
            var validResults = itemsReader.ReadListOfT(deserializeItem);
            foreach (var item in validResults)
            {
                if (!isDataObsolete(item.Value))
                {
                    // TryAdd keeps existing entries in memory here too, as in
                    // deserializeCachedMetadata.
                    resolutionResultsContainer.TryAdd(item.Key, item.Value);
                }
            }
        }

        private void serializeList<T>(IBitWriter writer, TimedData<IList<T>> data)
            where T : ISerializable
        {
            IBitWriter itemWriter = new BitWriter();
            // The section always holds a leading bool: false for a null or stale list, otherwise
            // true followed by the timestamp and the list.
            if (data == null || isDataObsolete(data))
            {
                itemWriter.WriteBool(false);
                writer.WriteCountedByteArray(itemWriter.Bytes);
                return;
            }

            itemWriter.WriteBool(true);
            data.Serialize(itemWriter, (archive, archiveItem) => archive.WriteListOfT(serialize<T>, archiveItem));
            writer.WriteCountedByteArray(itemWriter.Bytes);
        }

        private void deserializeList<T>(IBitReader reader, ref TimedData<IList<T>> field)
            where T : class, ISerializable
        {
            IBitReader itemReader = new BitReader(reader.ReadCountedByteArray());
            var sign = itemReader.ReadBool();
            if (!sign)
                return;

            var data = new TimedData<IList<T>>(itemReader, archive => archive.ReadListOfT(deserialize<T>));
            if (!isDataObsolete(data))
            {
                // Unlike the keyed stores, a fresh list from the file replaces any list already in
                // the field.
                field = data;
            }
        }

        #region Serialization helpers

        private bool valid<T>(TimedData<T> timedData) where T : ISerializable
        {
            // Wraps isDataObsolete so that it can be used as the Where predicate in
            // serializeCachedMetadata.
            return !isDataObsolete(timedData);
        }

        private static void serializeInstrumentByExchange(IBitWriter archive,
            KeyValuePair<Pair<int, CSpecType>, TimedData<IList<int>>> archiveItem)
        {
            // Layout: exchange id as Int32, CSpecType as Int32, then the timestamped id list;
            // deserializeInstumentByExchange reads the fields in this same order.
            archive.WriteInt32(archiveItem.Key.First);
            archive.WriteInt32((int)archiveItem.Key.Second);
            archiveItem.Value.Serialize(archive, serializeIntList);
        }

        private static KeyValuePair<Pair<int, CSpecType>, TimedData<IList<int>>>
            deserializeInstumentByExchange(
                IBitReader archive)
        {
            // Reads the fields in the order serializeInstrumentByExchange writes them; the
            // CSpecType value is cast back from its Int32 form.
            var exchangeId = archive.ReadInt32();
            var cspecType = (CSpecType)archive.ReadInt32();
            var data = new TimedData<IList<int>>(archive, deserializeIntList);
            return new KeyValuePair<Pair<int, CSpecType>, TimedData<IList<int>>>(
                new Pair<int, CSpecType>(exchangeId, cspecType), data);
        }

        private static void serializeIntList(IBitWriter archive, IList<int> list)
        {
            // The ids are written as a counted list of Int32 values, which deserializeIntList
            // reads back.
            archive.WriteListOfT(
                (itemsWriter, item) => itemsWriter.WriteInt32(item),
                list);
        }

        private static IList<int> deserializeIntList(IBitReader archive)
        {
            return archive.ReadListOfT(e => e.ReadInt32());
        }

        #region Serialization helpers

        private static void serialize<T>(IBitWriter archive, T serializableObject)
            where T : ISerializable
        {
            // Each object is encoded separately by SerializationFactory and stored as its own
            // counted byte array, which deserialize<T> consumes through GetCountedReader.
            var writer = SerializationFactory.SerializeObject(0,
                SerializationFactory.NewSerializationObject(serializableObject));
            archive.WriteCountedByteArray(writer.Bytes);
        }

        private static T deserialize<T>(IBitReader archive)
            where T : class, ISerializable
        {
            var serializable = SerializationFactory.DeserializeObject(archive.GetCountedReader());
            // The as cast yields null when the decoded object is not a T.
            return serializable.SerializationData as T;
        }

        #endregion Serialization helpers

        #endregion Serialization helpers

        /// <summary>
        /// Maps a decoded item to its dictionary key, because keyed sections store values without
        /// their keys.
        /// </summary>
        private delegate int GetMetadataIdDelegate<in T>(T metadata);
    }
}
