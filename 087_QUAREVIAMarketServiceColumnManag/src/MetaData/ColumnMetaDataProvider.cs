/*
 * Builds and serves column metadata in two stages. The constructor reads a resource table of
 * ColumnInfo rows into columns, categories and trading data. Start then fetches the label list
 * from the label collection manager, either at once or on its CollectionChanged event, and
 * processCdpLabelList merges it: table text overrides label text, labels missing from the table
 * become columns unless ignored, and data-label columns without a label are dropped. After the
 * merge, IsMetaDataReady is set and IsMetaDataReadyChanged is raised. GetLabelData requires that
 * state except for the three static columns, whose label data is built on request for a quote
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.ColumnManager.Properties;

namespace QUAREVIA.Market.Service.ColumnManager.MetaData
{
    internal sealed class ColumnMetaDataProvider : IColumnMetaDataProvider, IColumnProvider, IDisposable
    {
        #region Статические поля и константы

        /// <summary>
        /// A row whose name contains this text is not turned into a column; its remaining name goes
        /// to the ignore list instead.
        /// </summary>
        internal const string IGNORED_COLUMN_POSTFIX = "(delete)";
        /// <summary>
        /// The table row with exactly this name becomes the simple-text user-value column rather
        /// than a data-label column.
        /// </summary>
        internal const string COMMENT_COLUMN_NAME = "Comments";

        /// <summary>
        /// Label ids and names for the static price and net-change columns; the quote pair is used
        /// in QuoteMode.Quote and the trade pair in any other mode.
        /// </summary>
        internal const string PRICE_LABEL_CDP_ID_QUOTE = "lastprice";
        internal const string PRICE_LABEL_NAME_QUOTE = "LastQuoteToday";
        internal const string PRICE_LABEL_CDP_ID_TRADE = "lasttradetoday";
        internal const string PRICE_LABEL_NAME_TRADE = "LastTradeorSettle";

        internal const string PRICENC_LABEL_CDP_ID_QUOTE = "netchange";
        internal const string PRICENC_LABEL_NAME_QUOTE = "NetLastQuoteToday";
        internal const string PRICENC_LABEL_CDP_ID_TRADE = "netlasttradetoday";
        internal const string PRICENC_LABEL_NAME_TRADE = "NetLastTradeToday";

        internal const string TRADING_DATA_RESOURCE_NAME = "Columns.csv";

        #endregion
        #region Поля

        /// <summary>
        /// Supplies the label list; Dispose sets it to null.
        /// </summary>
        private LabelCollectionManager _labelCollectionManager;
        /// <summary>
        /// When true, labels not described in the resource table are skipped instead of being added
        /// as dynamic columns.
        /// </summary>
        private bool _ignoreDynamicLabels;

        /// <summary>
        /// Trading entity data per trading column id; it is filled only from the resource table.
        /// </summary>
        private readonly IDictionary<ColumnTypeId, TradingEntityData> _tradingEntityTypeToColumnTypeIdMap =
            new Dictionary<ColumnTypeId, TradingEntityData>();

        /// <summary>
        /// Label data per data-label column id; each processCdpLabelList run clears and rebuilds
        /// it.
        /// </summary>
        private readonly IDictionary<ColumnTypeId, LabelData> _labelDataToColumnTypeIdMap =
            new Dictionary<ColumnTypeId, LabelData>();

        /// <summary>
        /// Every known column by id, from the table plus dynamic labels; Columns exposes this same
        /// dictionary.
        /// </summary>
        private readonly IDictionary<ColumnTypeId, Column> _columns = new Dictionary<ColumnTypeId, Column>();

        /// <summary>
        /// Names from rows marked with the ignore postfix; a label with such a name is skipped only
        /// if it has no table column. Re-reading the table does not clear this list.
        /// </summary>
        private readonly IList<string> _ignoredLabelNames = new List<string>();

        /// <summary>
        /// Categories in insertion order, starting with the all-categories entry; entries are
        /// unique by name plus category type.
        /// </summary>
        private readonly List<ColumnCategory> _categories = new List<ColumnCategory>();

        #endregion

        /// <summary>
        /// Without a resource name there are no table columns, so every label found by Start
        /// becomes a dynamic column unless dynamic labels are ignored. Metadata stays not ready
        /// until Start has processed a non-empty label list.
        /// </summary>
        public ColumnMetaDataProvider(ILabelListProvider labelListProvider, string? columnsResourceFileName, string name, bool ignoreDynamicLabels)
        {
            _labelCollectionManager = new LabelCollectionManager(labelListProvider);
            IsMetaDataReady = false;

            if (string.IsNullOrEmpty(columnsResourceFileName) == false)
                initializeStaticMetadataData(columnsResourceFileName);

            Name = name;
            _ignoreDynamicLabels = ignoreDynamicLabels;
        }

        public void Start()
        {
            // Must follow construction; if a label list is already available, processing and the
            // ready event happen synchronously inside this call.
            initializeLabelColectionManager();
        }

        /// <summary>
        /// Same value as IsMetaDataReady.
        /// </summary>
        public bool AreColumnsReady => IsMetaDataReady;
        public event EventHandler<EventArgs>? ColumnsChanged;

        #region IColumnMetaDataProvider Members

        public string? Name { get; private set; }

        public IDictionary<ColumnTypeId, Column> Columns => _columns;

        public event EventHandler<EventArgs>? IsMetaDataReadyChanged;

        public bool IsMetaDataReady { get; private set; }

        public IEnumerable<ColumnCategory> Categories => _categories;

        /// <summary>
        /// Static columns are answered without the ready check and are built for the given quote
        /// mode; other ids need ready metadata. A missing id is logged and yields null, the default
        /// left by the failed TryGetValue.
        /// </summary>
        public LabelData? GetLabelData(ColumnTypeId typeId, QuoteMode quoteMode)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(typeId, "typeId");
            QUAREVIAUtils.VerifyArgument((typeId.ColumnType == ColumnType.DataLabelColumn),
                "Column type id is not associated with label column.");

            if (isStaticColumn(typeId))
                return getStaticColumnLabelData(typeId, quoteMode);

            QUAREVIAUtils.Verify(IsMetaDataReady, "Meta data is not ready yet.");

            LabelData? labelData;
            if (_labelDataToColumnTypeIdMap.TryGetValue(typeId, out labelData) == false)
            {
                Log.Warn("[ColumnMetaDataProvider.GetLabelData] Requested label data is not found for type {0}",
                    typeId.GetColumnKey<string>());
            }

            return labelData;
        }

        /// <summary>
        /// Only trading rows from the resource table are present here; a missing id is logged as an
        /// error and gives null.
        /// </summary>
        public TradingEntityData? GetTradingEntityData(ColumnTypeId typeId)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(typeId, "typeId");
            QUAREVIAUtils.VerifyArgument((typeId.ColumnType == ColumnType.TradingColumn),
                "Column type id is not associated with trading column.");

            TradingEntityData? tradingEntityData;
            if (_tradingEntityTypeToColumnTypeIdMap.TryGetValue(typeId, out tradingEntityData) == false)
            {
                Log.Error("[ColumnMetaDataProvider.GetTradingEntityData] Requested trading data is not found for type {0}",
                    typeId.GetColumnKey<TradingEntityType>());

                return null;
            }
            return tradingEntityData;
        }

        /// <summary>
        /// Builds a new UserValueEntityData on each call from the stored column's text and the id's
        /// UserValueType key, e.g. SimpleText for the Comments row.
        /// </summary>
        public UserValueEntityData? GetUserValueEntityData(ColumnTypeId typeId)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(typeId, "typeId");
            QUAREVIAUtils.VerifyArgument(
                (typeId.ColumnType == ColumnType.UserValueColumn),
                "Column type id is not associated with user value column.");

            Column? column;
            if (_columns.TryGetValue(typeId, out column) == false)
            {
                Log.Error("[ColumnMetaDataProvider.GetUserValueEntityData] Requested column data is not found for type {0}", typeId);
                return null;
            }

            return new UserValueEntityData(column.Name, column.ShortName, column.LongName, column.Description,
                typeId.GetColumnKey<UserValueType>());
        }

        /// <summary>
        /// Accepts any column type and copies the column's four text fields into a new
        /// RawColumnData; an unknown id is logged and gives null.
        /// </summary>
        public RawColumnData? GetRawColumnData(ColumnTypeId typeId)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(typeId, "typeId");
            Column? column;
            if (_columns.TryGetValue(typeId, out column) == false)
            {
                Log.Warn("[ColumnMetaDataProvider.GetRawColumnData] Requested label data is not found for type {0}",
                    typeId.GetColumnKey<string>());
                return null;
            }

            return new RawColumnData(column.Name, column.ShortName, column.LongName, column.Description);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Once the metadata is ready, the handler is already detached: it was removed before
        /// processing, or it was never added because Start found a list at once. So only the
        /// not-ready case unsubscribes.
        /// </summary>
        public void Dispose()
        {
            if (IsMetaDataReady == false)
            {
                _labelCollectionManager.CollectionChanged -= onLabelCollectionManagerCollectionChanged;
            }

            _labelCollectionManager.Dispose();
            _labelCollectionManager = null;

        }
        #endregion

        // Все методы описанные ниже относятся к сборке столбцов.

        private void initializeStaticMetadataData(string columnsResourceFileName)
        {
            IList<ColumnInfo> columns = ResourcesUtility.ReadResources<ColumnInfo>(
                columnsResourceFileName, '\t', '#');

            // Clearing first means the collections hold only the rows read by this call.
            _categories.Clear();
            _columns.Clear();
            _tradingEntityTypeToColumnTypeIdMap.Clear();
            _labelDataToColumnTypeIdMap.Clear();

            // A priority of int.MinValue puts the all-categories entry ahead of every other
            // category when categories are ordered by priority.
            _categories.Add(new ColumnCategory(ColumnCategoryType.AllCategories, int.MinValue,
                Resources.AllCategoriesSourceItemName));

            //helper list of column names
            IList<string> tradingColumnNames = new List<string>();
            // Upper-cased enum names let IsColumnInfoTrading match row names regardless of case.
            Enum.GetNames(typeof(TradingEntityType)).ForEach(item => tradingColumnNames.Add(item.ToUpper()));

            foreach (ColumnInfo columnInfo in columns)
            {
                // The row's name, with the postfix removed and the rest trimmed, joins the ignore
                // list, and no column is built for it.
                if (ToIgnoreColumnInfo(columnInfo))
                {
                    // Добавляем исключение из списка
                    string ignoredColumnName = StringUtil.Trim(columnInfo.QuareviaName.Replace(IGNORED_COLUMN_POSTFIX, string.Empty));
                    _ignoredLabelNames.Add(ignoredColumnName);
                    continue;
                }

                ColumnTypeId columnTypeId;
                string name = columnInfo.QuareviaName;

                // Enum.Parse ignores case, matching the upper-case comparison used to classify the
                // row; Dictionary.Add throws if two rows map to the same trading type.
                if (IsColumnInfoTrading(columnInfo, tradingColumnNames))
                {
                    var type = (TradingEntityType)Enum.Parse(typeof(TradingEntityType), name, true);
                    var data = new TradingEntityData(
                        columnInfo.QuareviaName, columnInfo.ShortName, columnInfo.LongName, columnInfo.Description, type);
                    columnTypeId = ColumnTypeId.CreateTradingColumnId(type);

                    _tradingEntityTypeToColumnTypeIdMap.Add(columnTypeId, data);
                }
                else if (columnInfo.QuareviaName == COMMENT_COLUMN_NAME)
                {
                    columnTypeId = ColumnTypeId.CreateUserValueColumnId(UserValueType.SimpleText);
                }
                else
                {
                    // Any other row is a data-label column keyed by its name, which
                    // processCdpLabelList later matches against label names.
                    columnTypeId = ColumnTypeId.CreateDataLabelId(name);
                }

                // The id chosen here may still be replaced by a fixed price id inside
                // createAndAddColumnAndCategory.
                createAndAddColumnAndCategory(columnTypeId, columnInfo, tradingColumnNames);
            }
        }

        /// <summary>
        /// A row counts as trading only when its name equals a TradingEntityType member ignoring
        /// case and its first category name equals the trading category name exactly; the row must
        /// have at least one category name.
        /// </summary>
        internal static bool IsColumnInfoTrading(ColumnInfo columnInfo, IList<string> tradingColumnNames)
        {
            return tradingColumnNames.Contains(columnInfo.QuareviaName.ToUpper())
                   && columnInfo.CategoryNames[0] == Resources.TradingCategoryName;
        }

        /// <summary>
        /// Matches the postfix anywhere in the name, case-sensitively.
        /// </summary>
        internal static bool ToIgnoreColumnInfo(ColumnInfo columnInfo)
        {
            return columnInfo.QuareviaName.Contains(IGNORED_COLUMN_POSTFIX);
        }

        private void initializeLabelColectionManager()
        {
            IEnumerable<LabelData?>? labelCollection = _labelCollectionManager.GetLabelCollection();
            // Запрос коллекции лэйблов уже может привести к отработке события в CDP-Framework-е и, соответсвенно, в LabelCollectionManager-е.
            // Поэтому после запроса коллекции проверяем не создалась ли она в обработчике события CollectionChanged в onLabelCollectionManagerCollectionChanged.
            if (CollectionsUtil.IsEmpty(labelCollection) == false)
            {
                processCdpLabelList(labelCollection);
                return;
            }
            // Subscribe only when the label list was not yet available or was empty; otherwise processing has
            // already run and the ready flag is set.
            _labelCollectionManager.CollectionChanged += onLabelCollectionManagerCollectionChanged;
        }

        /// <summary>
        /// Empty lists are logged and the handler keeps waiting; the first non-empty list detaches
        /// the handler before processing, so the merge and the ready event happen once.
        /// </summary>
        private void onLabelCollectionManagerCollectionChanged(object? sender, EventArgs e)
        {
            IEnumerable<LabelData?>? labelCollection = _labelCollectionManager.GetLabelCollection();

            if (CollectionsUtil.IsEmpty(labelCollection) == false)
            {
                _labelCollectionManager.CollectionChanged -= onLabelCollectionManagerCollectionChanged;

                processCdpLabelList(labelCollection);
                return;
            }
            Log.Error("[ColumnMetaDataProvider.onLabelCollectionManagerCollectionChanged] Collection received from CDP is empty.");
        }

        /// <summary>
        /// CategoryNames with CategoryNumbers, and SubcategoryNames with SubcategoryNumbers, are
        /// read as parallel arrays by index, so each numbers array must be at least as long as its
        /// names array. Categories are shared across rows: an existing one with the same name and
        /// type is reused and keeps the priority of the row that created it.
        /// </summary>
        private void createAndAddColumnAndCategory(ColumnTypeId columnTypeId, ColumnInfo columnInfo, IList<string>? tradingColumnNames)
        {
            // Создание/обработка категорий/подкатегорий
            var addedCategories = new List<ColumnCategory>();

            for (int i = 0, catsCount = columnInfo.CategoryNames.Length; i < catsCount; i++)
            {
                string? categoryName = columnInfo.CategoryNames[i];

                int priority = columnInfo.CategoryNumbers[i];

                // This trading check ignores case, unlike IsColumnInfoTrading; a match gets the
                // trading prefix prepended and the trading category type.
                bool isTradingCategory = categoryName.Equals(Resources.TradingCategoryName, StringComparison.InvariantCultureIgnoreCase);

                if (isTradingCategory)
                {
                    categoryName = string.Format("{0}{1}", Resources.TradingColumnsAndCategoryPrefix, categoryName);
                }

                // Matching on type as well as name keeps a data-label category and a trading
                // category with the same final name apart.
                var category =
                    _categories.Find(c => c.Name == categoryName && (isTradingCategory ? c.CategoryType == ColumnCategoryType.TradingColumnsCategory : c.CategoryType == ColumnCategoryType.DataLabelCategory));

                if (category == null)
                {
                    category = new ColumnCategory(isTradingCategory ? ColumnCategoryType.TradingColumnsCategory : ColumnCategoryType.DataLabelCategory, priority, categoryName);
                    _categories.Add(category);
                }

                addedCategories.Add(category);
            }

            for (int i = 0, subCatsCount = columnInfo.SubcategoryNames.Length; i < subCatsCount; i++)
            {
                string? subCategoryName = columnInfo.SubcategoryNames[i];

                int priority = columnInfo.SubcategoryNumbers[i];

                // Subcategories are looked up only among subcategory entries, so a subcategory may
                // share a name with a category.
                var category =
                    _categories.Find(c => c.Name == subCategoryName && c.CategoryType == ColumnCategoryType.DataLabelSubCategory);

                if (category == null)
                {
                    category = new ColumnCategory(ColumnCategoryType.DataLabelSubCategory, priority, subCategoryName);
                    _categories.Add(category);
                }

                addedCategories.Add(category);
            }

            // Rows named as the price or net-change label get the fixed static ids instead of a
            // name-based id, which is what lets isStaticColumn recognise them.
            if(columnInfo.QuareviaName == Resources.PriceLabelName)
            {
                columnTypeId = ColumnTypeId.PRICE_LABEL_TYPE_ID;
            }
            else if (columnInfo.QuareviaName == Resources.PriceNcLabelName)
            {
                columnTypeId = ColumnTypeId.PRICE_NC_LABEL_TYPE_ID;
            }

            // tradingColumnNames is null for labels added from the label list, so those columns
            // never carry the trading prefix.
            string tradingPrefix = tradingColumnNames != null && IsColumnInfoTrading(columnInfo, tradingColumnNames) ?
                Resources.TradingColumnsAndCategoryPrefix : string.Empty;

            var column = new Column(columnTypeId, addedCategories, columnInfo.LabelIndex,
                columnInfo.QuareviaName, columnInfo.ShortName, columnInfo.LongName,
                columnInfo.Description, columnInfo.SearchString, tradingPrefix);

            // Dictionary.Add throws on a second column with the same id, e.g. two table rows with
            // the same name.
            _columns.Add(columnTypeId, column);
        }

        private void processCdpLabelList(IEnumerable<LabelData?>? labelCollection)
        {
            // Every column id starts as a removal candidate; each id matched by a label is taken
            // off the list, and what is left is removed at the end if it is a non-static
            // data-label column.
            var columnTypeIdsToRemove = new List<ColumnTypeId>(_columns.Keys);
            _labelDataToColumnTypeIdMap.Clear();

            foreach (LabelData? labelData in labelCollection)
            {
                string? labelName = labelData.LabelName;
                ColumnTypeId columnTypeId = ColumnTypeId.CreateDataLabelId(labelName);

                // Labels outside the BlotterColumns consumer class never get label data; a table
                // column with such a label is logged but kept.
                if (EnumUtil.Contains(labelData.ConsumerClass, LabelConsumerClass.BlotterColumns) == false)
                {
                    if (_columns.ContainsKey(columnTypeId))
                    {
                        Log.Error("[ColumnMetaDataProvider.processCdpLabelList] Label {0} specified in metadata is not related to consumer class {1}.",
                            labelName, LabelConsumerClass.BlotterColumns);
                        columnTypeIdsToRemove.Remove(columnTypeId);
                    }
                    continue;
                }

                LabelData data;
                if (_columns.ContainsKey(columnTypeId))
                {
                    columnTypeIdsToRemove.Remove(columnTypeId);

                    // Метаданные таблицы приоритетнее.
                    Column existedColumn = _columns[columnTypeId];
                    // For a table column, the label's flags and types are kept, but the long name,
                    // short name and description come from the table.
                    data = new LabelData(
                        labelData.CdpLabelTypeId,
                        labelData.LabelName,
                        existedColumn.LongName,
                        existedColumn.ShortName,
                        existedColumn.Description,
                        labelData.Type,
                        labelData.IsFastMarketIndicationNeeded,
                        labelData.IsNewHighIndicationNeeded,
                        labelData.IsNewLowIndicationNeeded,
                        labelData.IsPriceFormattingPossible,
                        labelData.Class,
                        labelData.IsVolumeFormattingPossible,
                        labelData.LabelCategory,
                        labelData.ConsumerClass);
                }
                else
                {
                    // Ignored names are dropped without a column or label data, and so is every
                    // label absent from the table when _ignoreDynamicLabels is set.
                    if (_ignoredLabelNames.Contains(labelName) || _ignoreDynamicLabels)
                    {
                        continue;
                    }

                    // Если чего-то нет в нашей таблице аттрибутов, то выводим в категорию <missed category> и заполняем данными с CDP
                    data = labelData;
                    string categoryName = labelData.LabelCategory;
                    if (string.IsNullOrEmpty(labelData.LabelCategory))
                    {
                        Log.Error("[ColumnMetaDataProvider.processCdpLabelList] Column category is not provided for {0}.",
                            labelName);
                        // A label with no category goes to the missed-labels category.
                        categoryName = Resources.MissedLabelsCategoryName;
                    }
                    // The category priority passed here is int.MaxValue, so a category created for
                    // this label orders after table categories; an existing category keeps its own
                    // priority.
                    ColumnInfo columnInfo = new ColumnInfo(
                        new[] { categoryName! }, new[] { int.MaxValue },
                        new string[0], new int[0],
                        data.LabelName, int.MaxValue, data.ShortName, data.FullName, data.Description, string.Empty);
                    createAndAddColumnAndCategory(columnTypeId, columnInfo, null);
                }

                // The indexer overwrites, so a label name repeated in the list keeps the data from
                // its last occurrence.
                _labelDataToColumnTypeIdMap[columnTypeId] = data;
            }

            // Для колонок, у которых не нашлось соответствующего лэйбла, удаляем метаданные.
            // Например, QUAREVIA выпиливает столбец - обновляем данные по выпиленному лэйблу в нашей таблице аттрибутов.
            foreach (var typeId in columnTypeIdsToRemove)
            {
                // Статические колонки удаляем в другом месте. 
                // T#50198 - волуме аггрегирется на лету и такого лэйбса может не быть в данном сабнэйбле
                if (isStaticColumn(typeId) || typeId.ColumnType != ColumnType.DataLabelColumn)
                    continue;

                // Only non-static data-label columns reach here; trading and user-value columns
                // stay even without a label.
                _columns.Remove(typeId);
                Log.Error("[ColumnMetaDataProvider.processCdpLabelList] Column meta data for {0} does not have related CDP label.",
                    typeId.GetColumnKey<string>());
            }

            // Readiness is set after the merge, even when some columns were dropped.
            setMetaDataReady();
        }

        private void setMetaDataReady()
        {
            // The flag is set before the event is raised, so handlers already see ready metadata.
            IsMetaDataReady = true;
            IsMetaDataReadyChanged.InvokeEventHandler(this, EventArgs.Empty);
        }

        #region Статическая колонка Last aka LastQuoteToday / LastTradeorSettle, aka Price .
        // T#31592 Из-за задержки появления названия колонки Last нужно хардкодить данные об этом лэйбле.
        // Примечание: Имя лейбла и код помечены как недопустимые в CDP класcе.
        // В нужй момент нам нужно разрешить скрывать существующие колонки в соответствии с quote/trade.
        private static bool isStaticColumn(ColumnTypeId typeId)
        {
            // These three ids are excluded from removal and have their label data built on request
            // instead of taken from the label map.
            return typeId.Equals(ColumnTypeId.PRICE_LABEL_TYPE_ID) ||
                   typeId.Equals(ColumnTypeId.PRICE_NC_LABEL_TYPE_ID)||
                   typeId.Equals(ColumnTypeId.GROUPED_VOLUME_LABEL_TYPE_ID );
        }

        /// <summary>
        /// For the price and net-change ids, the label id and name follow the quote mode:
        /// QuoteMode.Quote gives the quote pair, e.g. lastprice with LastQuoteToday, and any other
        /// mode gives the trade pair. Grouped volume is built from its table column, which must
        /// exist in _columns or the indexer throws.
        /// </summary>
        private LabelData? getStaticColumnLabelData(ColumnTypeId typeId, QuoteMode quoteMode)
        {
            if (typeId.Equals(ColumnTypeId.PRICE_LABEL_TYPE_ID))
            {
                string? cdpLabelTypeId = quoteMode == QuoteMode.Quote ? PRICE_LABEL_CDP_ID_QUOTE : PRICE_LABEL_CDP_ID_TRADE;
                string? labelName = quoteMode == QuoteMode.Quote ? PRICE_LABEL_NAME_QUOTE : PRICE_LABEL_NAME_TRADE;
                string description = getStaticLabelDescription(typeId, labelName);

                return new LabelData(cdpLabelTypeId, labelName,
                    Resources.PriceLabelName, Resources.PriceLabelName, description,
                    LabelDataType.Decimal, true, true, true, true, LabelClass.MarketData, false, string.Empty,
                    LabelConsumerClass.BlotterColumns);
            }

            if (typeId.Equals(ColumnTypeId.PRICE_NC_LABEL_TYPE_ID))
            {
                string? cdpLabelTypeId = quoteMode == QuoteMode.Quote ? PRICENC_LABEL_CDP_ID_QUOTE : PRICENC_LABEL_CDP_ID_TRADE;
                string? labelName = quoteMode == QuoteMode.Quote ? PRICENC_LABEL_NAME_QUOTE : PRICENC_LABEL_NAME_TRADE;
                string description = getStaticLabelDescription(typeId, labelName);

                return new LabelData(cdpLabelTypeId, labelName
                    , Resources.PriceNcLabelName, Resources.PriceNcLabelName                    
                    , description
                    , LabelDataType.Decimal, false, false, false, true, LabelClass.MarketStatistics, false, string.Empty,
                    LabelConsumerClass.BlotterColumns);
            }

            if ( typeId.Equals(ColumnTypeId.GROUPED_VOLUME_LABEL_TYPE_ID))
            {
                var col = _columns[ColumnTypeId.GROUPED_VOLUME_LABEL_TYPE_ID];
                return new LabelData(col.Name, col.Name, col.LongName, col.ShortName, col.Description, LabelDataType.VolumeAccArr,
                    false, false, false, false, default(LabelClass), false , 
                    string.Empty,
                    LabelConsumerClass.BlotterColumns);

            } 

            // Reached only for ids outside the three static ones.
            QUAREVIAUtils.Verify(false, "Provided type id is not associated with static column.");
            return null;
        }

        /// <summary>
        /// Before the metadata is ready, the description comes from the static column's table row,
        /// which must exist. After that, it is the description of the label data stored under the
        /// mode-specific label name, e.g. LastTradeorSettle, or an empty string if no such label
        /// was stored.
        /// </summary>
        private string getStaticLabelDescription(ColumnTypeId staticColumnTypeId, string labelName)
        {
            // Нельзя получить данные где-либо еще (в одном случае может происходить повторная синхронная попытка 
            // получить LabelData, если это сделано в обработчике события CollectionChanged). 
            if (IsMetaDataReady == false)
                return _columns[staticColumnTypeId].Description;

            var columnTypeId = ColumnTypeId.CreateDataLabelId(labelName);

            LabelData labelData;
            if (_labelDataToColumnTypeIdMap.TryGetValue(columnTypeId, out labelData))
            {
                return labelData.Description;
            }
            return string.Empty;
        }
        #endregion

    }
}
