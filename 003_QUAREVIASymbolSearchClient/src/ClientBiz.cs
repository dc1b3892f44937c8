/*
 * Front end for the symbol-search client, used through the single Default instance.
 * EnsureInitialized must run first: it creates the data-access component and subscribes to its
 * connection events, which ClientBiz re-raises. RetrieveSearchConditions then loads the on-disk
 * category cache once, asks the server for search conditions since the cache's timestamp, and
 * refreshes the cache and file when the server says they changed. Only after that does FindSymbols
 * work. CreateSymbolsDataTable turns a search response into a typed table, adding a derived
 * ExchangeType column from the exchange lists in the criteria.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Market.Domain.Metadata.SymbolSearch;
using ConnectionStatus=QUAREVIA.Framework.Core.UnicasterContract.ConnectionStatus;
using ConnectionStatusEventArgs=QUAREVIA.Market.Client.ImsConnection.ConnectionStatusEventArgs;
using QUAREVIA.SymbolSearch.Client.Tokening;

namespace QUAREVIA.SymbolSearch.Client
{
    public sealed class ClientBiz : Component
    {
        /// <summary>
        /// Single shared instance; the constructor is private, so all state below lives here.
        /// </summary>
        public static readonly ClientBiz Default = new ClientBiz();
        /// <summary>
        /// Column names are matched case-insensitively, so a field named "exchangekey" is still
        /// found as ExchangeKey.
        /// </summary>
        internal static readonly StringComparer ColumnNameComparer = StringComparer.InvariantCultureIgnoreCase;
        private const string CATEGORY_CACHE_FILE_NAME = "CategoryCache.dat";
        private const string PREFERENCES_FILE_NAME = "SymbolSearchClientPreferences.xml";

        private static string _categoryCacheFilePath;
        private IImsDataAccess _imsDataAccess;
        private CategoryCache _categoryCache;
        private IList<FilterMetadata> _filters;
        private static IDictionary<FieldType, Type> _realFieldTypes;
        private bool _searchConditionsRetrieved;
        private bool _categoryCacheLoaded;
        private bool _disposed;

        public const byte SERIALIZATION_VERSION_CATEGORY_CACHE = 1;

        public event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged;


        /// <summary>
        /// The field-type map is static and filled once, before any instance member can call
        /// GetRealFieldType.
        /// </summary>
        static ClientBiz()
        {
            initializeRealFieldTypes();
        }

        private ClientBiz()
        {
        }

        /// <summary>
        /// Runs the file read at most once. The flag is set even when the read failed or no file
        /// existed, so a bad cache file is not retried and the server simply sends the full
        /// category list.
        /// </summary>
        private void ensureCategoryCacheLoaded()
        {
            if (!_categoryCacheLoaded)
            {
                // Reading is refused until EnsureInitialized has run.
                QUAREVIAUtils.Verify(_componentManagerInitialized, "Component Manager not initialized!");
                tryReadCategoryCache();
                _categoryCacheLoaded = true;
            }
        }

        /// <summary>
        /// Unhooks from the data-access event only on explicit disposal. Repeated calls return
        /// early once the flag is set after base disposal.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                if (isDisposing && _imsDataAccess != null)
                {
                    _imsDataAccess.ConnectionStatusChanged -= imsDataAccessConnectionStatusChanged;
                }
            }
            finally
            {
                base.Dispose(isDisposing);
            }
            _disposed = true;
        }

        internal IList<FilterMetadata> Filters
        {
            get
            {
                return _filters;
            }
        }

        /// <summary>
        /// Null until a cache has been loaded from disk or built from a server response.
        /// </summary>
        internal ICollection<CategoryMetadata> Categories
        {
            get
            {
                if (_categoryCache == null)
                {
                    return null;
                }
                return _categoryCache.Categories.Values;
            }
        }

        internal byte MinSearchStringLength
        {
            get
            {
                return _minSearchStringLength;
            }
        }

        internal string SearchableSpecialChars
        {
            get
            {
                return _searchableSpecialChars;
            }
        }

        /// <summary>
        /// The path is computed on first use and then kept.
        /// </summary>
        internal string PreferencesFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_preferencesFilePath))
                {
                    _preferencesFilePath = Path.Combine(DomainEnvironment.PrivateDirectory,
                        PREFERENCES_FILE_NAME);
                }
                return _preferencesFilePath;
            }
        }


        internal SymbolSearchResponse FindSymbols(SearchCriteria searchCriteria)
        {
            // Searching is blocked until a RetrieveSearchConditions call has completed. A failed
            // call also leaves this flag false.
            QUAREVIAUtils.Verify(_searchConditionsRetrieved,
                "Search conditions not retrieved yet.");

            return _imsDataAccess.FindSymbols(searchCriteria);
        }

        /// <summary>
        /// Builds one column per metadata entry in response order, then one extra ExchangeType
        /// column. It then copies each symbol row by position and sets ExchangeType from that row's
        /// ExchangeKey value.
        /// </summary>
        internal static DataTable CreateSymbolsDataTable(SearchCriteria searchCriteria,
            SymbolSearchResponse symbolSearchResponse)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(searchCriteria, "searchCriteria");
            QUAREVIAUtils.VerifyArgumentNotNull(symbolSearchResponse, "symbolSearchResponse");

            var resultTable = new SymbolDataTable();
            QUAREVIAUtils.Verify(symbolSearchResponse.Metadata != null, "Metadata collection is null in SymbolSearchResponse");

            var exchangeKeyFieldIndex = -1;
            for (var i = 0; i < symbolSearchResponse.Metadata.Count; i++)
            {
                var metadata = symbolSearchResponse.Metadata[i];
                var column = new SymbolDataColumn();
                column.ColumnName = metadata.FieldName;
                column.DataType = GetRealFieldType(metadata);
                column.Caption = metadata.Caption;
                column.DefaultWidth = metadata.DefaultColumnWidth;
                column.Visible = metadata.IsVisible;
                column.IsSearchTermHighlighted = metadata.IsSearchTermHighlighted;
                resultTable.Columns.Add(column);
                // ExchangeKey is used only when it is an Integer field. If several such columns
                // exist, the last one wins. Otherwise a warning is logged and every row keeps the
                // ExchangeType default.
                if (ColumnNameComparer.Equals(metadata.FieldName, "ExchangeKey"))
                {
                    if (metadata.FieldType == FieldType.Integer)
                    {
                        exchangeKeyFieldIndex = i;
                    }
                    else
                    {
                        Log.Warn("'{0}' field type is not '{1}'.", "ExchangeKey",
                            FieldType.Integer);
                    }
                }
            }
            if (exchangeKeyFieldIndex < 0)
            {
                Log.Warn("'{0}' field is not present in symbol data.", "ExchangeKey");
            }

            var exchangeTypeColumn = new SymbolDataColumn();
            exchangeTypeColumn.ColumnName = "ExchangeType";
            exchangeTypeColumn.DataType = typeof(SymbolSearchClientExchangeType);
            exchangeTypeColumn.Visible = true;
            // Rows get this value whenever no usable ExchangeKey column exists.
            exchangeTypeColumn.DefaultValue = SymbolSearchClientExchangeType.PrimaryServiceEnabled;
            resultTable.Columns.Add(exchangeTypeColumn);

            QUAREVIAUtils.Verify(symbolSearchResponse.Symbols != null, "Symbols collection is null in SymbolSearchResponse");

            // The exchange lists are turned into lookup sets once rather than searched per row. A
            // null list stays null and is skipped by getClientExchangeType.
            var realTimeExchanges = createDictionaryFromList(searchCriteria.RealTimeExchanges);
            var delayedExchanges = createDictionaryFromList(searchCriteria.DelayedExchanges);
            var endOfDayDataEnabledExchanges = createDictionaryFromList(searchCriteria.EndOfDayDataEnabledExchanges);

            foreach (object[] symbolData in symbolSearchResponse.Symbols)
            {
                // Values are matched to columns by position, so each row must have exactly one
                // value per metadata entry.
                QUAREVIAUtils.Verify(symbolData.Length == symbolSearchResponse.Metadata.Count,
                    "Number of columns in SymbolSearchResponse data and metadata don't match");

                var row = resultTable.NewSymbolDataRow();
                for (var i = 0; i < symbolSearchResponse.Metadata.Count; i++)
                {
                    var metadata = symbolSearchResponse.Metadata[i];
                    row[metadata.FieldName] = symbolData[i];
                }
                if (exchangeKeyFieldIndex >= 0)
                {
                    // The cell must hold a boxed Int32; a null or other boxed type fails this
                    // cast. For example, key 7 present in both the delayed and real-time lists
                    // yields Delayed.
                    row.ExchangeType = getClientExchangeType((int)symbolData[exchangeKeyFieldIndex],
                        realTimeExchanges, delayedExchanges, endOfDayDataEnabledExchanges);
                }
                resultTable.Rows.Add(row);
            }

            // Marking runs after all rows are added, so it sees the complete table.
            Tokenizer.MarkSearchTerm(resultTable, searchCriteria.SearchTerm);

            return resultTable;
        }

        private readonly object _componentsSyncRoot = new object();
        private SymbolSearchComponents _components;
        private bool _componentManagerInitialized;
        private byte _minSearchStringLength;
        private string _searchableSpecialChars;
        private string _preferencesFilePath;

        /// <summary>
        /// Safe to call repeatedly and from several threads: the lock and flag ensure the
        /// components are created and the handler is attached only once.
        /// </summary>
        public void EnsureInitialized(IComponentManager componentManager)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(componentManager, "componentManager");

            lock (_componentsSyncRoot)
            {
                if (!_componentManagerInitialized)
                {
                    _components = componentManager.CreateObject<SymbolSearchComponents>();
                    _imsDataAccess = _components.ImsDataAccess;
                    _imsDataAccess.ConnectionStatusChanged += imsDataAccessConnectionStatusChanged;
                }
                _componentManagerInitialized = true;
            }
        }

        /// <summary>
        /// Reports Disconnected until EnsureInitialized has supplied a data-access component.
        /// </summary>
        public ConnectionStatus ConnectionStatus
        {
            get
            {
                if (_imsDataAccess == null)
                {
                    return ConnectionStatus.Disconnected;
                }
                return _imsDataAccess.ConnectionStatus;
            }
        }

        private SymbolSearchViewMode? _symbolSearchViewMode;

        /// <summary>
        ///     Gets the view mode for Symbol Search.
        /// </summary>
        public SymbolSearchViewMode SymbolSearchViewMode
        {
            get
            {
                // The ini file is read on first access, and the result, Normal included, is kept
                // for later calls.
                if (!_symbolSearchViewMode.HasValue)
                {
                    _symbolSearchViewMode = getSymbolSearchViewModeFromQuareviaIni();
                }
                return _symbolSearchViewMode.Value;
            }
        }

        /// <summary>
        /// Static and lazily built, so every instance shares one cache file in the temporary
        /// directory.
        /// </summary>
        private static string categoryCacheFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_categoryCacheFilePath))
                {
                    _categoryCacheFilePath = Path.Combine(DomainEnvironment.TempDirectory,
                        CATEGORY_CACHE_FILE_NAME);
                }
                return _categoryCacheFilePath;
            }
        }

        /// <summary>
        /// On any non-fatal error the exception is logged and _categoryCache keeps its previous
        /// value. With no file present, nothing changes.
        /// </summary>
        private void tryReadCategoryCache()
        {
            try
            {
                if (File.Exists(categoryCacheFilePath))
                {
                    // The reader sees the whole file, and Deserialize rebuilds the dictionary and
                    // parent links from it.
                    IBitReader reader = new BitReader(File.ReadAllBytes(categoryCacheFilePath));
                    var categoryCache = new CategoryCache();
                    categoryCache.Deserialize(SERIALIZATION_VERSION_CATEGORY_CACHE, reader);
                    _categoryCache = categoryCache;
                }
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                Log.Error(e, "Failed to read category cache.");
            }
        }

        /// <summary>
        /// With overwrite false, an existing file is kept and only a missing one is written.
        /// Non-fatal write errors are logged and swallowed, so a failed save never fails the
        /// caller.
        /// </summary>
        internal void FlushCategoryCache(bool overwrite)
        {
            try
            {
                if (_categoryCache != null)
                {
                    if (overwrite || !File.Exists(categoryCacheFilePath))
                    {
                        IBitWriter writer = _categoryCache.Serialize(SERIALIZATION_VERSION_CATEGORY_CACHE);
                        File.WriteAllBytes(categoryCacheFilePath, writer.Bytes);
                    }
                }
            }
            catch (Exception e)
            {
                QUAREVIAUtils.RethrowIfFatal(e);
                Log.Error(e, "Failed to save category cache.");
            }
        }

        internal void RetrieveSearchConditions()
        {
            ensureCategoryCacheLoaded();
            // Cleared first, so if the server call or a check below fails, FindSymbols stays
            // blocked rather than running on stale conditions.
            _searchConditionsRetrieved = false;
            // With no cache, the minimum UTC time is sent, which asks the server for the full
            // category list.
            var categoriesModificationTime = _categoryCache == null
                ? DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc)
                : _categoryCache.UtcTimestamp;
            var searchConditionsResponse = _imsDataAccess.GetSearchConditions(categoriesModificationTime);
            QUAREVIAUtils.Verify(searchConditionsResponse != null, "No SearchConditionsResponse returned");
            if (searchConditionsResponse.CategoriesAreUpToDate)
            {
                // The server may only call the categories up to date if a cache already exists to
                // supply them.
                QUAREVIAUtils.Verify(_categoryCache != null, "No categories returned for minimum last modification date/time");
            }
            else
            {
                QUAREVIAUtils.Verify(searchConditionsResponse.Categories != null,
                    "Categories are reported as not up-to-date but no categories returned");
                // A fresh response replaces the cache and is written to disk at once, overwriting
                // the old file.
                _categoryCache = new CategoryCache(searchConditionsResponse);
                FlushCategoryCache(true);
            }

            // Filters and search-string settings are taken from every response, even when the
            // categories were up to date.
            _filters = searchConditionsResponse.Filters;
            _minSearchStringLength = searchConditionsResponse.MinSearchStringLength;
            _searchableSpecialChars = searchConditionsResponse.SearchableSpecialChars;
            _searchConditionsRetrieved = true;
        }

        /// <summary>
        /// Capacity is the number of FieldType names. Decimal fields are stored as Double columns.
        /// </summary>
        private static void initializeRealFieldTypes()
        {
            _realFieldTypes = new Dictionary<FieldType, Type>
                (Enum.GetNames(typeof(FieldType)).Length);
            _realFieldTypes.Add(FieldType.Boolean, typeof(Boolean));
            _realFieldTypes.Add(FieldType.Byte, typeof(Byte));
            _realFieldTypes.Add(FieldType.DateTime, typeof(DateTime));
            _realFieldTypes.Add(FieldType.Decimal, typeof(Double));
            _realFieldTypes.Add(FieldType.Integer, typeof(Int32));
            _realFieldTypes.Add(FieldType.Long, typeof(Int64));
            _realFieldTypes.Add(FieldType.String, typeof(String));
        }

        /// <summary>
        /// A highlighted field always gets IComparable as its column type, whatever its FieldType.
        /// Any other field gets the mapped type, and an unmapped FieldType fails verification.
        /// </summary>
        internal static Type GetRealFieldType(SymbolPropertyMetadata symbolMetadata)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(symbolMetadata, "symbolMetadata");
            if(symbolMetadata.IsSearchTermHighlighted)
            {
                return typeof(IComparable);
            }
            Type type;
            if (!_realFieldTypes.TryGetValue(symbolMetadata.FieldType, out type))
            {
                QUAREVIAUtils.Verify(false, "Unexpected FieldType={0}", symbolMetadata.FieldType);
            }
            return type;
        }


        /// <summary>
        /// Checks run in a fixed order: delayed, then end-of-day, then real-time, then None. An
        /// exchange found in several lists gets the first match, and a null set counts as no match.
        /// </summary>
        private static SymbolSearchClientExchangeType getClientExchangeType(int exchangeKey,
            IDictionary<int, object> realTimeExchanges,
            IDictionary<int, object> delayedExchanges,
            IDictionary<int, object> endOfDayDataEnabledExchanges)
        {
            if(delayedExchanges != null && delayedExchanges.ContainsKey(exchangeKey))
            {
                return SymbolSearchClientExchangeType.Delayed;
            }
            if(endOfDayDataEnabledExchanges != null && endOfDayDataEnabledExchanges.ContainsKey(exchangeKey))
            {
                return SymbolSearchClientExchangeType.EndOfDayDataEnabled;
            }
            if(realTimeExchanges != null && realTimeExchanges.ContainsKey(exchangeKey))
            {
                return SymbolSearchClientExchangeType.PrimaryServiceEnabled;
            }
            return SymbolSearchClientExchangeType.None;
        }

        /// <summary>
        /// Builds a key-only lookup set from the list. A repeated value makes Dictionary.Add throw.
        /// </summary>
        private static IDictionary<int, object> createDictionaryFromList(ICollection<int> list)
        {
            if (list == null)
            {
                return null;
            }
            var dictionary = new Dictionary<int, object>(list.Count);
            foreach (int item in list)
            {
                dictionary.Add(item, null);
            }
            return dictionary;
        }

        /// <summary>
        /// Re-raises the data-access component's connection changes as this object's own event,
        /// passing the same arguments.
        /// </summary>
        private void imsDataAccessConnectionStatusChanged(object sender, ConnectionStatusEventArgs e)
        {
            onConnectionStatusChanged(e);
        }

        private void onConnectionStatusChanged(ConnectionStatusEventArgs args)
        {
            EventsHelper.InvokeEventHandler(ConnectionStatusChanged, this, args);
        }

        private static SymbolSearchViewMode getSymbolSearchViewModeFromQuareviaIni()
        {
            // A missing ini file, or a false or absent SymbolSearch/EnabledOnlyMode value, gives
            // Normal.
            IniFile quareviaIniFile = ZallabexConfigurationManager.GetQuareviaIniFile();
            if (quareviaIniFile != null && quareviaIniFile.ReadBoolValue("SymbolSearch", "EnabledOnlyMode"))
            {
                return SymbolSearchViewMode.EnabledOnly;
            }
            return SymbolSearchViewMode.Normal;
        }
    }
}
