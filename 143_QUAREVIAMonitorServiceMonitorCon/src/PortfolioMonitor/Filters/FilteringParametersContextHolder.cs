/*
 * Keeps the watch list's filter groups, one FilteringParametersContext per group keyed by a Guid,
 * and turns them into composite filters that the data source manager's FiltersManager applies to
 * the monitor. A metadata object built from the data source's columns describes which columns can
 * be filtered and which captions are taken; updateMetadata rebuilds it and hands it to every
 * group, so methods that read _metadata before rebuilding it need an earlier refresh,
 * deserialization or ApplyFilters call to have set it. User actions arrive from the watch list
 * control as menu commands and selection changes. They change the list of contexts or their active
 * flags, then push the result to the FiltersManager and raise SelectedContextChanged or
 * HasBeenModified. A built-in all-instruments entry, which has no context, is tracked on its own
 * and switched on by activation and deserialization when no group is active. The contexts can be
 * written to and read from a bit archive behind a leading version byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;
using QUAREVIA.Market.Service.VisualParametersContract.Matcher;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.WatchList;
using QUAREVIA.Monitor.Service.Resources;

using QUAREVIADataType = QUAREVIA.Market.Service.VisualParametersContract.DataType;
using TreeIndex = QUAREVIA.Framework.Domain.Data.TreeIndex;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Filters
{
    /// <summary>
    /// Holds filtering context and visual parameters.
    /// </summary>
    internal sealed class FilteringParametersContextHolder : IMonitorVisualParametersContextHolder, IArchiveSerializable
    {
        // ReSharper disable UnusedMember.Local
        private const byte SERIALIZATION_VERSION = 0;
        // ReSharper restore UnusedMember.Local

        /// <summary>
        /// Raised when filtering parameters context has been modified.
        /// </summary>
        public EventHandler<EventArgs> HasBeenModified;

        private PortfolioMonitorDataSourceManager _dataSourceManager;
        private IWatchListControl _control;
        /// <summary>
        /// The order of this list is the order in which groups are sent to the FiltersManager,
        /// after the all-instruments entry. Deserialize replaces the whole list instance rather
        /// than refilling it.
        /// </summary>
        private List<FilteringParametersContext> _currentContexts = new List<FilteringParametersContext>();

        /// <summary>
        /// Null until the first updateMetadata call. It is rebuilt rather than updated each time,
        /// so every group's Metadata reference is reassigned along with it.
        /// </summary>
        private FilteringGroupMetadata _metadata;
        /// <summary>
        /// Entry for the all-instruments item: no conditions, initially active and not editable.
        /// Its active flag changes only by replacing the whole object in
        /// setAllInstrumentsItemActiveState.
        /// </summary>
        private FilterData _allInstrumentsFilterData = new FilterData(
            Resources.PortfolioMonitor.WatchListAllInstrumentsItemName, new List<string>(), FiltersManager.ALL_INSTRUMENTS_FILTER_ID,
            true, false);

        /// <summary>
        /// Initializes a new instance of the <see cref="FilteringParametersContextHolder"/> class.
        /// </summary>
        public FilteringParametersContextHolder(IWatchListControl control, PortfolioMonitorDataSourceManager dataSourceManager)
        {
            // Both dependencies are required. The two subscriptions below are undone only by
            // Dispose.
            _control = control.EnsureArgumentNotNull(nameof(control));
            _dataSourceManager = dataSourceManager.EnsureArgumentNotNull(nameof(dataSourceManager));

            _control.SelectedFilterChanged += onControlSelectedFilterChanged;
            _control.MenuCommandSelected += onControlMenuCommandSelected;
        }

        /// <inheritdoc/>
        public void RefreshModelStructure()
        {
            refreshData();
        }

        /// <summary>
        /// Adds new filter using given column as initial column for filter group.
        /// </summary>
        /// <param name="column">The column which need to be added to the filter group.</param>
        public void AddFilter(IPortfolioMonitorColumn column)
        {
            column.VerifyArgumentNotNull(nameof(column));

            // The new group is named, made the only active group and selected inside
            // addFilterForColumn; HasBeenModified follows once that is done.
            addFilterForColumn(column);

            raiseHasBeenModified();
        }

        /// <summary>
        /// Replaces current contexts with contexts created from the given filters.
        /// </summary>
        /// <param name="filters">The filters to create contexts from.</param>
        public void ApplyFilters(IEnumerable<KeyValuePair<Guid, CompositeFilter>> filters)
        {
            // Existing contexts are dropped, and each incoming filter becomes a new context that
            // keeps the incoming Guid as its FilterId.
            _currentContexts.Clear();
            IDictionary<string, int> captionCounters = new Dictionary<string, int>();
            foreach (KeyValuePair<Guid, CompositeFilter> filter in filters)
            {
                FilteringGroup filteringGroup = createFilteringGroupFromFilter(filter.Value);
                var parameters = new VisualParameters
                {
                    Filtering = filteringGroup
                };

                // Repeated captions get a numeric suffix: for three groups captioned Last, the
                // first stays Last (counter 0), the second becomes Last 1 and the third Last 2.
                // Counters are keyed by the original caption, so a group already named Last 1 is
                // not counted with them.
                string caption = filteringGroup.Caption;
                int counter;
                if (!captionCounters.TryGetValue(caption, out counter))
                {
                    counter = 0;
                }
                else
                {
                    filteringGroup.Caption = string.Format("{0} {1}", caption, counter);
                }
                captionCounters[caption] = counter + 1;

                var context = new FilteringParametersContext(filter.Key, parameters);
                _currentContexts.Add(context);
            }

            // refreshData rebuilds metadata from the new contexts, cleans each group against it,
            // pushes the filters and raises SelectedContextChanged, but not HasBeenModified.
            refreshData();
        }

        /// <summary>
        /// Adds active default filtering groups to the filters structure.
        /// </summary>
        public void AddTradingDefaultFilters()
        {
            string positionGroupName = Resources.PortfolioMonitor.WatchListDefaultPositionsFilterCaption;
            // ValidateWatchListName checks the caption against the names held in the current
            // metadata and may change it through ref; on false the group is logged and skipped.
            // This reads _metadata, so it must already have been built.
            if (_metadata.ValidateWatchListName(ref positionGroupName))
            {
                IEnumerable<IPortfolioMonitorColumn> positionColumns = _dataSourceManager.DataSource
                    .GetColumns(ColumnTypeFilter.PositionColumnFilter);
                // Position columns feed an OR group of not-equal-to-0 conditions, so an instrument
                // passes when any of them is non-zero.
                addNotEqualToZeroFilter(positionGroupName, positionColumns);
            }
            else
            {
                Log.Error("[FilteringParametersContextHolder.AddTradingDefaultFilters] Could not add positions group {0} due to name conflict.",
                    positionGroupName);
            }

            string workingOrdersGroupName = Resources.PortfolioMonitor.WatchListDefaultWorkingOrdersFilterCaption;
            if (_metadata.ValidateWatchListName(ref workingOrdersGroupName))
            {
                IEnumerable<IPortfolioMonitorColumn> workingOrdersColumns = _dataSourceManager.DataSource
                    .GetColumns(ColumnTypeFilter.WorkingOrdersColumnFilter);
                addNotEqualToZeroFilter(workingOrdersGroupName, workingOrdersColumns);
            }
            else
            {
                Log.Error("[FilteringParametersContextHolder.AddTradingDefaultFilters] Could not add working orders group {0} due to name conflict.",
                    workingOrdersGroupName);
            }

            // The new groups were added without metadata; rebuilding attaches it to them and
            // records their captions, then applyFilters sends them to the FiltersManager. No event
            // is raised here.
            updateMetadata();
            applyFilters();
        }

        /// <summary>
        /// Raised when selected by user context is changed.
        /// </summary>
        public event EventHandler<EventArgs> SelectedContextChanged;

        /// <summary>
        /// Gets selected by user context.
        /// </summary>
        /// <returns>
        /// Selected by user context. Null if the context wasn't selected or context shall not be displayed.
        /// </returns>
        IVisualParametersContext IVisualParametersContextHolder.GetSelectedContext()
        {
            return GetSelectedMonitorContext();
        }

        /// <summary>
        /// Applies parameters to the context of the visual parameters holder.
        /// </summary>
        /// <param name="context">The context which need to apply in this visual parameters holder.</param>
        /// <param name="parameters">The visual parameters which need to be apply to the context.</param>
        /// <param name="isPreviewMode">Specifies weather apply parameters to the context permanently or not.</param>
        public void Apply(IVisualParametersContext context, VisualParameters parameters, bool isPreviewMode)
        {
            context.VerifyArgumentNotNull(nameof(context));

            // Only filter contexts are handled; any other context type is logged and the call does
            // nothing else.
            var currentContext = context as FilteringParametersContext;
            if (currentContext == null)
            {
                Log.Error("[FilteringParametersContextHolder.Apply] Provided context {0} is not associated with filter.",
                    context.LongCaption);
                return;
            }

            // Parameters go to the context held in this list under the same FilterId, and an
            // unknown id fails the lookup check. The filters are then re-applied whether or not
            // isPreviewMode is set.
            getContextByGuid(currentContext.FilterId).Apply(parameters, isPreviewMode);
            applyFilters();
            raiseHasBeenModified();
        }

        /// <summary>
        /// Refreshes data.
        /// </summary>
        public void RefreshData()
        {
        }

        /// <summary>
        /// Updates data type of the context.
        /// </summary>
        /// <param name="context">The context to update.</param>
        /// <param name="parameters">The context's parameters to update data type with.</param>
        public void UpdateDataType(IVisualParametersContext context, VisualParameters parameters)
        {
        }

        /// <summary>
        /// Gets current selected Monitor context.
        /// </summary>
        /// <returns>Current selected Monitor context.</returns>
        public IMonitorVisualParametersContext GetSelectedMonitorContext()
        {
            // Nothing selected and the all-instruments item both yield null, since that item has
            // no context. Any other id must belong to a held context, or the lookup check fails.
            Guid? selectedFitlerId = _control.GetSelectedFilterId();
            if (!selectedFitlerId.HasValue || selectedFitlerId.Value == FiltersManager.ALL_INSTRUMENTS_FILTER_ID)
            {
                return null;
            }

            return getContextByGuid(selectedFitlerId.Value);
        }

        bool IMonitorVisualParametersContextHolder.SelectContext(IVisualParametersContext context)
        {
            context.VerifyArgumentNotNull(nameof(context));

            var filteringContext = context as FilteringParametersContext;
            // Returns false for contexts that are not filter contexts without touching the
            // control; otherwise the control decides whether the id could be selected.
            return filteringContext != null && _control.SelectFilterWithFilterId(filteringContext.FilterId);
        }

        /// <summary>
        /// Disposes a watch list object.
        /// </summary>
        public void Dispose()
        {
            // The null check makes a second Dispose harmless. Afterwards the holder can no longer
            // reach the control or data source, so its other methods must not be called.
            if (_control != null)
            {
                _control.SelectedFilterChanged -= onControlSelectedFilterChanged;
                _control.MenuCommandSelected -= onControlMenuCommandSelected;
            }

            _control = null;
            _dataSourceManager = null;
        }

        /// <summary>
        /// Serializes current state to the archive.
        /// </summary>
        /// <param name="archive">The archive for serialization.</param>
        public void Serialize(IBitWriter archive)
        {
            archive.VerifyArgumentNotNull(nameof(archive));
            serializeRecentVersion(archive);
        }

        /// <summary>
        /// Deserializes current state from the archive.
        /// </summary>
        /// <param name="archive">The archive with serialized data.</param>
        public void Deserialize(IBitReader archive)
        {
            archive.VerifyArgumentNotNull(nameof(archive));

            // The first byte is the version written by serializeRecentVersion.
            byte version = archive.ReadByte();
            switch (version)
            {
                case 0:
                    // ReSharper disable once PossiblyMistakenUseOfParamsMethod
                    deserializeVersion0(archive);
                    break;
                default:
                    // An unknown version goes to Verify and leaves the contexts unchanged, and the
                    // code below still runs.
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, typeof(FilteringParametersContextHolder));
                    break;
            }

            // The all-instruments item is active exactly when no restored group is active; for
            // example, two restored groups that are both inactive turn it on.
            bool hasNoActiveGroups = !_currentContexts.Any(context => context.Parameters.Filtering.IsActive);
            setAllInstrumentsItemActiveState(hasNoActiveGroups);
            // refreshData then attaches fresh metadata to the restored groups and pushes them to
            // the FiltersManager.
            refreshData();
        }

        private void refreshData()
        {
            // Order matters here: cleaning needs the new metadata, and both the filters and the
            // selection event must see the cleaned groups.
            updateMetadata();
            cleanContexts();
            applyFilters();
            raiseSelectedContextChanged();
        }

        private void updateMetadata()
        {
            Dictionary<ColumnId, ColumnTypeMetadata> columnTypes = new Dictionary<ColumnId, ColumnTypeMetadata>();
            Dictionary<ColumnId, QUAREVIADataType> columnDataTypes = new Dictionary<ColumnId, QUAREVIADataType>();
            // Builds the set of filterable columns. Symbol columns are always left out, and
            // indicator columns appear only while they are visible in the data source.
            foreach (PortfolioMonitorColumnBase column in _dataSourceManager.DataSource.Columns)
            {
                if (column.Match(ColumnTypeFilter.SymbolColumnFilter))
                {
                    continue;
                }

                // Keys come from CreateColumnId, which is the same key that SimpleFilter.ColumnId
                // holds and that getColumn resolves back to a column.
                ColumnId columnId = CreateColumnId(column);

                string caption;
                string tooltip = null;
                if (column.Match(ColumnTypeFilter.IndicatorColumnFilter))
                {
                    var indicatorColumn = (PortfolioMonitorIndicatorColumn)column;
                    if (!indicatorColumn.IsVisibleInDataSource)
                    {
                        continue;
                    }
                    // Indicator columns show the indicator's caption, with the column caption as
                    // tooltip; other columns have a caption and a null tooltip.
                    caption = indicatorColumn.GetIndicatorCaption(true);
                    tooltip = indicatorColumn.GetCaption(true);
                }
                else
                {
                    caption = column.GetCaption(true);
                }

                TreeIndex treeIndex = getColumnTreeIndex(column);
                columnTypes[columnId] = new ColumnTypeMetadata(caption, tooltip, treeIndex);
                // The indexer above would overwrite a repeated ColumnId, but this Add throws on
                // one, so ids are expected to be unique.
                columnDataTypes.Add(columnId, column.DataType);
            }

            // The captions of all current groups become the metadata's known watch list names,
            // which ValidateWatchListName consults.
            var existingWatchListNames = new List<string>();
            foreach (FilteringParametersContext context in _currentContexts)
            {
                FilteringGroup filteringGroup = context.Parameters.Filtering;
                existingWatchListNames.Add(filteringGroup.Caption);
            }
            _metadata = new FilteringGroupMetadata(columnTypes, columnDataTypes, existingWatchListNames);

            // Every group gets the same new metadata instance.
            foreach (FilteringParametersContext context in _currentContexts)
            {
                context.Parameters.Filtering.Metadata = _metadata;
            }
        }

        private static TreeIndex getColumnTreeIndex(PortfolioMonitorColumnBase column)
        {
            int categoryIndex;
            // The first filter that matches picks the category, so a column matching both the
            // label and trading filters lands in 0, and a column matching none lands in 5. The
            // number becomes the top-level TreeIndex stored in that column's metadata.
            if (column.Match(ColumnTypeFilter.LabelColumnFilter))
            {
                categoryIndex = 0;
            }
            else if (column.Match(ColumnTypeFilter.TradingColumnFilter))
            {
                categoryIndex = 1;
            }
            else if (column.Match(ColumnTypeFilter.OutputColumnFilter))
            {
                categoryIndex = 2;
            }
            else if (column.Match(ColumnTypeFilter.ConditionColumnFilter))
            {
                categoryIndex = 3;
            }
            else if (column.Match(ColumnTypeFilter.UserValueColumnFilter))
            {
                categoryIndex = 4;
            }
            else
            {
                categoryIndex = 5;
            }
            return new TreeIndex(categoryIndex);
        }

        /// <summary>
        /// Gets column Id for given column.
        /// </summary>
        /// <param name="column">The column, to use for column Id creation.</param>
        /// <returns>Column id.</returns>
        public static ColumnId CreateColumnId(IPortfolioMonitorColumn column)
        {
            // Indicator columns are identified by indicator key and chart id as strings, and other
            // columns by UniqueName with a null second part. getColumn relies on that null or
            // empty second part to tell the two apart.
            if (column.Match(ColumnTypeFilter.IndicatorColumnFilter))
            {
                var indicatorColumn = (PortfolioMonitorIndicatorColumn)column;
                return new ColumnId(indicatorColumn.IndicatorKey.ToString(), indicatorColumn.ChartId.ToString());
            }

            return new ColumnId(column.UniqueName, null);
        }

        private void cleanContexts()
        {
            // Iterates a copy of the list, so the loop is not broken if _currentContexts changes
            // while it runs.
            foreach (FilteringParametersContext context in new List<FilteringParametersContext>(_currentContexts))
            {
                _metadata.CleanGroup(context.Parameters.Filtering);
            }
        }

        private void applyFilters()
        {
            // Pushes all groups, with the all-instruments entry placed first in the filter data
            // list.
            ApplyFilters(_currentContexts, _allInstrumentsFilterData, _dataSourceManager.FilterManager,
                         _dataSourceManager.DataSource);
        }

        /// <summary>
        /// Applies filters by provided contexts via filtersManager.
        /// </summary>
        /// <param name="contexts">The contexts to take filters data from.</param>
        /// <param name="filtersManager">The filter manager to apply filters with.</param>
        /// <param name="dataSource">Data source.</param>
        public static void ApplyFilters(IEnumerable<FilteringParametersContext> contexts, FiltersManager filtersManager,
                                        IPortfolioMonitorDataSource dataSource)
        {
            // Same as the overload below with no default entry, so only the contexts' own groups
            // are listed.
            ApplyFilters(contexts, null, filtersManager, dataSource);
        }

        /// <summary>
        /// Applies filters by provided contexts via filtersManager.
        /// </summary>
        /// <param name="contexts">The contexts to take filters data from.</param>
        /// <param name="defaultFilterData">The default filter. It is not associated with filtering context.</param>
        /// <param name="filtersManager">The filter manager to apply filters with.</param>
        /// <param name="dataSource">Data source.</param>
        public static void ApplyFilters(IEnumerable<FilteringParametersContext> contexts, IFilterData defaultFilterData,
                                        FiltersManager filtersManager, IPortfolioMonitorDataSource dataSource)
        {
            contexts.VerifyArgumentNotNull(nameof(contexts));
            filtersManager.VerifyArgumentNotNull(nameof(filtersManager));
            dataSource.VerifyArgumentNotNull(nameof(dataSource));

            // filters is keyed by FilterId, so two contexts with the same id make the Add below
            // throw.
            IDictionary<Guid, CompositeFilter> filters = new Dictionary<Guid, CompositeFilter>();
            IList<IFilterData> filtersData = new List<IFilterData>();

            if (defaultFilterData != null)
            {
                filtersData.Add(defaultFilterData);
            }

            foreach (FilteringParametersContext context in contexts)
            {
                FilteringGroup filteringGroup = context.Parameters.Filtering;

                // Conditions are grouped per column. A SimpleFilter is dropped when its ColumnId
                // resolves to no column in the data source or when no matcher can be built for it,
                // and a dropped filter adds no tooltip either.
                var columnFilters = new Dictionary<IPortfolioMonitorColumn, IList<IConditionMatcher>>();
                var filterTooltips = new List<string>();
                foreach (SimpleFilter simpleFilter in filteringGroup.Filters)
                {
                    PortfolioMonitorColumnBase column = getColumn(simpleFilter.ColumnId, dataSource);
                    if (column == null)
                    {
                        continue;
                    }

                    IConditionMatcher conditionMatcher = ConditionMatcherFactory.CreateConditionMatcher(simpleFilter, column.DataType);
                    if (conditionMatcher == null)
                    {
                        continue;
                    }

                    IList<IConditionMatcher> currentConditionMatchers;
                    if (!columnFilters.TryGetValue(column, out currentConditionMatchers))
                    {
                        currentConditionMatchers = new List<IConditionMatcher>();
                        columnFilters.Add(column, currentConditionMatchers);
                    }
                    // Each kept condition adds one tooltip line: the group caption of its column
                    // followed by the operator text, such as a column caption followed by the
                    // not-equals template filled with 0.
                    string tooltip = $"{getGroupCaption(column)} {getFilterTooltip(conditionMatcher)}";
                    filterTooltips.Add(tooltip);
                    currentConditionMatchers.Add(conditionMatcher);
                }

                bool isActive = filteringGroup.IsActive;
                // A group whose filters were all dropped still produces a CompositeFilter and a
                // filter data entry, with an empty column map.
                var compositeFilter = new CompositeFilter(isActive, filteringGroup.GroupOperator, columnFilters);
                filters.Add(context.FilterId, compositeFilter);

                // User groups are always marked editable, unlike the all-instruments entry.
                var filterData = new FilterData(filteringGroup.Caption, filterTooltips, context.FilterId, isActive, true);
                filtersData.Add(filterData);
            }

            filtersManager.ApplyFilters(filters, filtersData);
        }

        private static string getFilterTooltip(IConditionMatcher conditionMatcher)
        {
            // Between and NotBetween read two parameters; HasValue, HasNoValue, IsTrue and IsFalse
            // read none; the rest read the first. The parameter arrays are expected to hold that
            // many. An unlisted operator is reported through Verify and yields an empty string.
            switch (conditionMatcher.Condition.Operator)
            {
                case ConditionOperator.EqualsTo:
                    return string.Format(Resources.PortfolioMonitor.FilterTemplateEquals, conditionMatcher.Condition.Parameters[0]);
                case ConditionOperator.NotEqualsTo:
                    return string.Format(Resources.PortfolioMonitor.FilterTemplateNotEquals, conditionMatcher.Condition.Parameters[0]);
                case ConditionOperator.GreaterThan:
                    return string.Format(Resources.PortfolioMonitor.FilterTemplateGreater, conditionMatcher.Condition.Parameters[0]);
                case ConditionOperator.LessThan:
                    return string.Format(Resources.PortfolioMonitor.FilterTemplateLess, conditionMatcher.Condition.Parameters[0]);
                case ConditionOperator.Between:
                    return string.Format(Resources.PortfolioMonitor.FilterTemplateBetween, conditionMatcher.Condition.Parameters[0],
                                         conditionMatcher.Condition.Parameters[1]);
                case ConditionOperator.NotBetween:
                    return string.Format(Resources.PortfolioMonitor.FilterTemplateNotBetween, conditionMatcher.Condition.Parameters[0],
                                         conditionMatcher.Condition.Parameters[1]);
                case ConditionOperator.HasValue:
                    return Resources.PortfolioMonitor.HasValueTemplate;
                case ConditionOperator.HasNoValue:
                    return Resources.PortfolioMonitor.HasNoValueTemplate;
                case ConditionOperator.IsTrue:
                    return Resources.PortfolioMonitor.ConditionOnValue;
                case ConditionOperator.IsFalse:
                    return Resources.PortfolioMonitor.ConditionOffValue;
                case ConditionOperator.Contains:
                    return string.Format(Resources.PortfolioMonitor.FilterTemplateContains, conditionMatcher.Condition.Parameters[0]);
                case ConditionOperator.NotContains:
                    return string.Format(Resources.PortfolioMonitor.FilterTemplateNotContains, conditionMatcher.Condition.Parameters[0]);
                default:
                    QUAREVIAUtils.Verify(false, "Not supported operator {0} is provided.", conditionMatcher.Condition.Operator);
                    return string.Empty;
            }
        }

        private static FilteringGroup createFilteringGroupFromFilter(CompositeFilter compositeFilter)
        {
            // Rebuilds a group from a composite filter. Caption is overwritten for each column, so
            // the group ends up named after the last column enumerated; with no columns it keeps
            // its default caption.
            var filteringGroup = new FilteringGroup();
            filteringGroup.IsInitialized = true;
            filteringGroup.IsActive = compositeFilter.IsActive;
            filteringGroup.GroupOperator = compositeFilter.Operator;
            foreach (var kvp in compositeFilter.Filters)
            {
                IPortfolioMonitorColumn column = kvp.Key;
                filteringGroup.Caption = getGroupCaption(column);
                ColumnId columnId = CreateColumnId(column);

                foreach (IConditionMatcher conditionMatcher in kvp.Value)
                {
                    // Each condition is cast to SimpleFilter, and its ColumnId is set so that
                    // getColumn can later find the column again.
                    var simpleFilter = (SimpleFilter)conditionMatcher.Condition;
                    simpleFilter.ColumnId = columnId;
                    filteringGroup.Filters.Add(simpleFilter);
                }
            }

            return filteringGroup;
        }

        private void addFilterForColumn(IPortfolioMonitorColumn column)
        {
            // ResetGroup needs _metadata to exist already.
            var filteringGroup = new FilteringGroup();
            _metadata.ResetGroup(filteringGroup);
            // The caption is made unique among existing groups, starting from the new-filter name.
            FilteringParametersContext context = createFilteringParametersContext(filteringGroup, Resources.PortfolioMonitor.WatchListNewFilterName);
            _currentContexts.Add(context);

            updateMetadata(); // to be able to provide filter based of metadata.

            // A null column, as sent for the NewWatchList command, gives a null ColumnId to
            // CreateDefaultSimpleFilter.
            ColumnId columnId = column != null ? CreateColumnId(column) : null;
            SimpleFilter simpleFilter = filteringGroup.CreateDefaultSimpleFilter(columnId);
            filteringGroup.Filters.Add(simpleFilter);

            // The new group becomes the only active one and is selected in the control.
            activateAndSelectNewContext(context);
        }

        private FilteringParametersContext createFilteringParametersContext(FilteringGroup filteringGroup, string defaultName)
        {
            var currentCaptions = new List<string>();
            _currentContexts.ForEach(currentContext => currentCaptions.Add(currentContext.Parameters.Filtering.Caption));
            // GenerateNewName receives every current caption so the result differs from them. The
            // Guid is always fresh, so a copied group never shares its source's FilterId.
            string caption = NamingUtils.GenerateNewName(defaultName, currentCaptions);
            filteringGroup.Caption = caption;
            var parameters = new VisualParameters
            {
                Filtering = filteringGroup
            };
            return new FilteringParametersContext(Guid.NewGuid(), parameters);
        }

        private static string getGroupCaption(IPortfolioMonitorColumn column)
        {
            if (column.Match(ColumnTypeFilter.IndicatorColumnFilter))
            {
                var indicatorColumn = (IPortfolioMonitorIndicatorColumn)column;
                // Indicator groups are captioned as indicator caption, a dash, then column
                // caption; other columns use their own caption.
                return string.Format("{0} - {1}", indicatorColumn.GetIndicatorCaption(true), indicatorColumn.GetCaption(true));
            }
            return column.GetCaption(true);
        }

        private static PortfolioMonitorColumnBase getColumn(ColumnId columnId, IPortfolioMonitorDataSource dataSource)
        {
            // A null ColumnId yields null, which ApplyFilters treats as a skipped condition. An
            // empty GroupTypeId means a plain column found by UniqueName; otherwise TypeId and
            // GroupTypeId are the indicator key and chart id written by CreateColumnId.
            if (columnId == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(columnId.GroupTypeId))
            {
                return getColumnByUniqueName(columnId.TypeId, dataSource);
            }
            return getIndicatorColumn(columnId.TypeId, columnId.GroupTypeId, dataSource);
        }

        private static PortfolioMonitorColumnBase getIndicatorColumn(string indicatorKey, string chartId, IPortfolioMonitorDataSource dataSource)
        {
            foreach (IPortfolioMonitorIndicatorColumn column in dataSource.GetColumns(ColumnTypeFilter.IndicatorColumnFilter))
            {
                // Matches on both string forms, the same ones CreateColumnId wrote, and the first
                // match wins. The as cast gives null for a column that is not a
                // PortfolioMonitorColumnBase.
                if (column.IndicatorKey.ToString() == indicatorKey && column.ChartId.ToString() == chartId)
                {
                    return column as PortfolioMonitorColumnBase;
                }
            }
            return null;
        }

        private static PortfolioMonitorColumnBase getColumnByUniqueName(string uniqueName, IPortfolioMonitorDataSource dataSource)
        {
            foreach (IPortfolioMonitorColumn column in dataSource.Columns)
            {
                // Linear search over all columns; the first column with an equal UniqueName is
                // returned.
                if (column.UniqueName == uniqueName)
                {
                    return column as PortfolioMonitorColumnBase;
                }
            }
            return null;
        }

        private void onControlMenuCommandSelected(object sender, WatchListMenuCommandEventArgs e)
        {
            // Handled commands raise SelectedContextChanged and HasBeenModified at the end.
            // Unknown commands and the early returns below raise nothing.
            switch (e.MenuCommand)
            {
                case WatchListCommand.NewWatchList:
                    addFilterForColumn(null);
                    break;
                case WatchListCommand.DeleteWatchList:
                    // An empty selection does nothing. Each id must map to a held context,
                    // otherwise the lookup check fails before the dialog is shown.
                    if (e.AffectedFilters.Count == 0)
                    {
                        return;
                    }

                    var contextsToDelete = e.AffectedFilters.Select(getContextByGuid).ToList();
                    // Declining the confirmation leaves the contexts untouched.
                    if (!confirmDeletion(contextsToDelete))
                    {
                        return;
                    }
                    contextsToDelete.ForEach(item => _currentContexts.Remove(item));
                    // Metadata is rebuilt so the deleted captions are freed. The remaining groups
                    // are pushed, and the control is moved to the all-instruments item.
                    updateMetadata();
                    applyFilters();
                    _control.SelectFilterWithFilterId(_allInstrumentsFilterData.FilterId);
                    break;
                case WatchListCommand.ActivateWatchList:
                    // The control's affected ids become the requested active set; activateFilters
                    // may add or remove the all-instruments id in this very list.
                    IList<Guid> groupsToActivate = e.AffectedFilters;
                    activateFilters(groupsToActivate);
                    applyFilters();
                    break;
                case WatchListCommand.CopyWatchList:
                    // Copy works on exactly one group. The clone gets a caption made unique from
                    // its source's caption and a new Guid, and is then made the only active group
                    // and selected.
                    QUAREVIAUtils.Verify(e.AffectedFilters.Count == 1, "affected filters count shall be equal to 1.");
                    FilteringGroup clonedGroup = (FilteringGroup)getContextByGuid(e.AffectedFilters[0]).Parameters.Filtering.Clone();
                    FilteringParametersContext clonedContext = createFilteringParametersContext(clonedGroup, clonedGroup.Caption);
                    _currentContexts.Add(clonedContext);
                    updateMetadata();
                    activateAndSelectNewContext(clonedContext);
                    break;
                default:
                    return;
            }
            raiseSelectedContextChanged();
            raiseHasBeenModified();
        }

        private bool confirmDeletion(IEnumerable<FilteringParametersContext> contextsToDelete)
        {
            // One caption uses the single-item question. Several are joined one per line, each
            // indented by three spaces; for example, A and B give three spaces and A, a newline,
            // then three spaces and B.
            List<string> watchListCaptionsToDelete = contextsToDelete.Select(item => item.Parameters.Filtering.Caption).ToList();
            string question;
            if (watchListCaptionsToDelete.Count == 1)
            {
                question = string.Format(Resources.PortfolioMonitor.WatchListDeleteOneDialogConfirmQuestion,
                    watchListCaptionsToDelete[0]);
            }
            else
            {
                string captionsList = $"   {string.Join(Environment.NewLine + "   ", watchListCaptionsToDelete)}";
                question = string.Format(Resources.PortfolioMonitor.WatchListDeleteManyDialogConfirmQuestion, captionsList);
            }

            // Returns the control's answer to the confirmation dialog.
            return _control.Confirm(question, Resources.PortfolioMonitor.WatchListDeleteDialogConfirm);
        }

        private void activateAndSelectNewContext(FilteringParametersContext newContext)
        {
            // Passing only the new id makes it the single active group and leaves the
            // all-instruments item off, since that id is not in the list.
            var activeFilters = new List<Guid>
            {
                newContext.FilterId,
            };
            activateFilters(activeFilters);
            applyFilters();

            _control.SelectFilterWithFilterId(newContext.FilterId);
        }

        private void activateFilters(IList<Guid> activeFilters)
        {
            // Decides the final active set from the requested ids and from whether all-instruments
            // was active before.
            bool oldAllInstrumentsFilterState = _allInstrumentsFilterData.IsActive;
            bool newAllInstrumentsFilterState = activeFilters.Contains(FiltersManager.ALL_INSTRUMENTS_FILTER_ID);

            // An empty request activates only all-instruments. Add and Remove here change the
            // caller's list in place, while the reset branch below only replaces the local
            // reference.
            if (activeFilters.Count == 0)
            {
                activeFilters.Add(FiltersManager.ALL_INSTRUMENTS_FILTER_ID);
            }
            else
            {
                // Case where all-instruments was active and is requested again. With exactly one
                // other id (count 2), that group wins and all-instruments is dropped. With
                // all-instruments alone, or with two or more groups, the result is all-instruments
                // alone.
                if (oldAllInstrumentsFilterState && newAllInstrumentsFilterState)
                {
                    if (activeFilters.Count == 2)
                    {
                        activeFilters.Remove(FiltersManager.ALL_INSTRUMENTS_FILTER_ID);
                    }
                    else
                    {
                        activeFilters = new List<Guid>
                        {
                            FiltersManager.ALL_INSTRUMENTS_FILTER_ID
                        };
                    }
                }
                else if (!oldAllInstrumentsFilterState && newAllInstrumentsFilterState && activeFilters.Count != 1)
                {
                    // Reached when all-instruments was off and is now requested together with
                    // other ids: it is removed so the groups stay active. Requested alone it is
                    // kept, and requests without it pass through unchanged.
                    activeFilters.Remove(FiltersManager.ALL_INSTRUMENTS_FILTER_ID);
                }
            }

            // The flag is recomputed from the final list. Each group's IsActive becomes whether
            // its FilterId is in that list, so every unlisted group is switched off.
            newAllInstrumentsFilterState = activeFilters.Contains(FiltersManager.ALL_INSTRUMENTS_FILTER_ID);
            setAllInstrumentsItemActiveState(newAllInstrumentsFilterState);

            foreach (FilteringParametersContext context in _currentContexts)
            {
                context.Parameters.Filtering.IsActive = activeFilters.Contains(context.FilterId);
            }
        }

        private void setAllInstrumentsItemActiveState(bool isActive)
        {
            // Copies the current entry and changes only its active flag.
            _allInstrumentsFilterData = new FilterData(_allInstrumentsFilterData.Caption, _allInstrumentsFilterData.Conditions,
                                                       _allInstrumentsFilterData.FilterId, isActive, _allInstrumentsFilterData.IsEditable);
        }

        private FilteringParametersContext getContextByGuid(Guid filterId)
        {
            // Returns the first context with that FilterId; VerifyNotNull reports an id that has
            // no context.
            FilteringParametersContext context = _currentContexts.Find(conttext => conttext.FilterId == filterId);
            QUAREVIAUtils.VerifyNotNull(context, "Context with filter id {0} does not exists.", filterId);
            return context;
        }

        private void addNotEqualToZeroFilter(string caption, IEnumerable<IPortfolioMonitorColumn> columns)
        {
            // An initialized OR group: an instrument passes if any listed column is not 0, and
            // with no columns the group has no conditions. The context gets a fresh Guid and is
            // appended without metadata and without going through activateFilters; the caller
            // rebuilds metadata afterwards.
            var filteringGroup = new FilteringGroup
            {
                IsInitialized = true,
                Caption = caption,
                GroupOperator = FilteringGroupOperator.Or,
            };

            foreach (IPortfolioMonitorColumn column in columns)
            {
                var filter = new SimpleFilter
                {
                    IsInitialized = true,
                    Operator = ConditionOperator.NotEqualsTo,
                    Parameters = new[] { "0" },
                    ColumnId = CreateColumnId(column),
                };

                filteringGroup.Filters.Add(filter);
            }

            var parameters = new VisualParameters
            {
                Filtering = filteringGroup,
            };

            var context = new FilteringParametersContext(Guid.NewGuid(), parameters);
            _currentContexts.Add(context);
        }

        private void onControlSelectedFilterChanged(object sender, EventArgs e)
        {
            // Only re-raised as SelectedContextChanged; the stored contexts do not change.
            raiseSelectedContextChanged();
        }

        private void raiseSelectedContextChanged()
        {
            SelectedContextChanged.SafeInvoke(this, EventArgs.Empty);
        }

        private void raiseHasBeenModified()
        {
            // HasBeenModified is raised only from AddFilter, Apply and the handled menu commands;
            // refreshes, ApplyFilters and AddTradingDefaultFilters do not raise it.
            HasBeenModified.SafeInvoke(this, EventArgs.Empty);
        }

        // ReSharper disable UnusedMember.Local
        private void serializeRecentVersion(IBitWriter archive)
        {
            // Layout: the version byte, then the contexts in list order, each written by its own
            // Serialize. Deserialize accepts only version 0, so changing SERIALIZATION_VERSION
            // needs a matching case there.
            archive.WriteByte(SERIALIZATION_VERSION);
            ArchiveUtils.WriteListOfT(archive, (writer, item) => { item.Serialize(writer); }, _currentContexts);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            // Replaces the list with contexts built from the archive. Their groups get metadata
            // only in the refreshData call that Deserialize runs next.
            _currentContexts = ArchiveUtils.ReadListOfT(archive, reader => new FilteringParametersContext(reader));
        }
        // ReSharper restore UnusedMember.Local
    }
}
