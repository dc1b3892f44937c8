/*
 * Keeps the set of composite filters applied to a portfolio monitor data source and answers which
 * rows pass them. ApplyFilters replaces the filter map and filter data and recomputes whether any
 * filter is active; the row and condition queries then walk the data source's rows again on every
 * call, with no caching. Rows with an unresolved symbol skip matching, and child rows are kept or
 * dropped together with their parent. Serialization writes only a version byte; version 0 archives
 * rebuild the filter map from a per-filter layout, while version 1 archives carry nothing more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;
using QUAREVIA.Market.Service.VisualParametersContract.Matcher;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Filters
{
  internal sealed class FiltersManager : IArchiveSerializable
  {
    /// <summary>
    /// Reserved id that makes GetFilteredInstruments take every row without looking the id up in
    /// the filter map.
    /// </summary>
    public static readonly Guid ALL_INSTRUMENTS_FILTER_ID = new Guid("95C2ECB4-0EE2-433B-A0FB-FB5277E466B9");

    public FiltersManager(IPortfolioMonitorDataSource dataSource)
    {
      _dataSource = QUAREVIAUtils.EnsureArgumentNotNull(dataSource, "dataSource");
    }

    /// <summary>
    /// True when any filter in the map, active or not, reports that it applies to the column.
    /// </summary>
    public bool IsFilterApplied(IPortfolioMonitorColumn column)
    {
      foreach(var filter in _filtersMap.Values)
        if(filter.IsFilterApplied(column))
          return true;
      return false;
    }

    /// <summary>
    /// Any other id must exist in the map, or Verify reports it. Unresolved rows are removed and
    /// only top-level rows give a display symbol, so children added during filtering add no symbols
    /// of their own.
    /// </summary>
    public IList<string> GetFilteredInstruments(Guid filterId)
    {
      IEnumerable<IPortfolioMonitorRow> rows;
      if (filterId == ALL_INSTRUMENTS_FILTER_ID)
        rows = _dataSource.Rows;
      else
      {
        CompositeFilter filter;
        QUAREVIAUtils.Verify(_filtersMap.TryGetValue(filterId, out filter), "Filter with id {0} wasn't found", filterId);
        // ignoreActiveState is true, so an inactive filter still narrows the rows here.
        rows = getFilteredRows(new[] { filter }, true, true);
      }

      return getParentRowsDisplaySymbol(rows.Where(row => row.SymbolSpecification.ResolveState != ResolveState.Unresolved));
    }

    /// <summary>
    /// Non-condition columns give an empty list. Rows whose cell is not a ConditionCell are
    /// skipped, as are rows whose cell value is not true.
    /// </summary>
    public IList<IPortfolioMonitorRow> CollectRowsWithActiveConditions(bool forRowsMatchedFilters, IPortfolioMonitorColumn column)
    {
      var conditionRows = new List<IPortfolioMonitorRow>();
      if (!column.Match(ColumnTypeFilter.ConditionColumnFilter))
        return conditionRows;

      foreach (var row in forRowsMatchedFilters ? FilteredRows : UnfilteredRows)
      {
        var cell = _dataSource.GetCell(column, row) as ConditionCell;
        if (cell != null && cell.Value == true)
          conditionRows.Add(row);
      }

      return conditionRows;
    }

    /// <summary>
    /// Counts, for each condition title, how many filtered rows have that condition set in the
    /// column's output cell, and omits titles with a zero count. Example: titles A, B, C and two
    /// rows with states [true, false, true] and [true, false, false] give A=2 and C=1, while B is
    /// dropped.
    /// </summary>
    public IList<Pair<string, int>> CollectOutputActiveConditionsCount(IPortfolioMonitorColumn column)
    {
      var result = new List<Pair<string, int>>();
      if(column.Match(ColumnTypeFilter.OutputColumnFilter))
      {
        var conditionsWithCount = new List<Pair<string, int>>();
        // Counts start at zero in title order, because accumulateCellConditionStates pairs titles
        // with condition states by position.
        foreach (var conditionTitle in ((IPortfolioMonitorIndicatorColumn)column).ConditionTitles)
          conditionsWithCount.Add(new Pair<string, int>(conditionTitle, 0));
        foreach (var row in FilteredRows)
          if (_dataSource.GetCell(column, row) is OutputCell cell)
            accumulateCellConditionStates(conditionsWithCount, cell);
        foreach (var conditionWithCount in conditionsWithCount)
          if (conditionWithCount.Second != 0)
            result.Add(conditionWithCount);
      }

      return result;
    }

    /// <summary>
    /// Top-level rows that pass every active filter, each followed by its children. Unresolved rows
    /// are included only while no filter is active.
    /// </summary>
    public IList<IPortfolioMonitorRow> FilteredRows
    {
      get { return getFilteredRows(_filtersMap.Values, false, true); }
    }

    /// <summary>
    /// Top-level rows that fail at least one active filter, plus their children, plus unresolved
    /// rows in every case. With no active filters every resolved row matches, so only unresolved
    /// rows and their children remain.
    /// </summary>
    public IList<IPortfolioMonitorRow> UnfilteredRows
    {
      get { return getFilteredRows(_filtersMap.Values, false, false); }
    }

    public bool HasActiveFilters
    {
      get { return _hasActiveFilters; }
    }

    /// <summary>
    /// HasActiveFilters is recomputed only here, so it is stale until this method runs after the
    /// filters change.
    /// </summary>
    public void ApplyFilters(IDictionary<Guid, CompositeFilter> filtersMap, IList<IFilterData> filtersData)
    {
      _filtersMap = QUAREVIAUtils.EnsureArgumentNotNull(filtersMap, "filtersMap");
      _filtersData = QUAREVIAUtils.EnsureArgumentNotNull(filtersData, "filtersData");
      updateState();
      Log.Info("[FiltersManager.ApplyFilters] Completed.");
    }

    #region Internals

    internal IEnumerable<KeyValuePair<Guid, CompositeFilter>> FiltersMap { get { return _filtersMap; } }
    internal IList<IFilterData> FiltersData { get { return _filtersData; } }

    #endregion

    #region Serialization 

    public void Serialize(IBitWriter archive)
    {
      // Only the version byte is written, and deserializeVersion1 reads nothing after it, so
      // filters are not restored from a version 1 archive.
      archive.WriteByte(SERIALIZATION_VERSION);
      serializeRecentVersion(archive);
    }

    public void Deserialize(IBitReader archive)
    {
      byte version = archive.ReadByte();
      switch (version)
      {
        case 0:
          deserializeVersion0(archive);
          break;
        case 1:
          deserializeVersion1(archive);
          break;
        default:
          // Any version other than 0 or 1 is reported through Verify.
          QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version.ToString(), typeof(FiltersManager));
          break;
      }
    }

    /// <summary>
    /// Sets the flag on the first active filter found and clears it when there is none; an empty
    /// map leaves it false.
    /// </summary>
    private void updateState()
    {
      foreach (var filter in _filtersMap.Values)
        if (filter.IsActive)
        {
          _hasActiveFilters = true;
          return;
        }
      _hasActiveFilters = false;
    }

    /// <summary>
    /// Resolved rows are tested only at the top level and kept when the match result equals
    /// isMatch. Unresolved rows are kept unless isMatch is true and at least one filter is in play.
    /// Each kept row is followed by its ChildRows, so children share the parent's result.
    /// </summary>
    private List<IPortfolioMonitorRow> getFilteredRows(ICollection<CompositeFilter> filtersMap, bool ignoreActiveState, bool isMatch)
    {
      var rows = new List<IPortfolioMonitorRow>();
      var activeFilters = ignoreActiveState ? filtersMap : getActiveFilters(filtersMap);
      var isMatchInvalidSymbol = isMatch && activeFilters.Count != 0;
      foreach(var row in _dataSource.Rows)
        if (row.SymbolSpecification.ResolveState != ResolveState.Unresolved ? row.ParentRow == null && isMatch == matchFilterForRow(activeFilters, row) : !isMatchInvalidSymbol)
        {
          rows.Add(row);
          rows.AddRange(row.ChildRows);
        }
      return rows;
    }

    /// <summary>
    /// Filters combine with AND, and an empty set of filters matches every row.
    /// </summary>
    private bool matchFilterForRow(IEnumerable<CompositeFilter> activeFilters, IPortfolioMonitorRow row)
    {
      foreach(var filter in activeFilters)
        if (!filter.Match(_dataSource, row))
          return false;
      return true;
    }

    private static ICollection<CompositeFilter> getActiveFilters(IEnumerable<CompositeFilter> filters)
    {
      IList<CompositeFilter> activeFilters = new List<CompositeFilter>();
      foreach(var filter in filters)
        if(filter.IsActive)
          activeFilters.Add(filter);
      return activeFilters;
    }

    #region Serialization helper methods

    private void serializeRecentVersion(IBitWriter archive)
    {
      // currently archive is empty
    }

    private void deserializeVersion1(IBitReader archive)
    {
      // currently archive is empty
    }

    /// <summary>
    /// Version 0 layout is an Int32 count, then for each filter a type-name string, the base
    /// fields, and type-specific fields. Each filter becomes a single-column composite holding one
    /// matcher under AND. _filtersData is left untouched.
    /// </summary>
    private void deserializeVersion0(IBitReader archive)
    {
      _filtersMap = new Dictionary<Guid, CompositeFilter>();

      for (int filterCount = archive.ReadInt32(), i = 0; i < filterCount; i++)
      {
        var filterType = archive.ReadString();
        bool isActive;
        Guid filterId;
        string columnId;
        deserializeFilterDataBase(archive, out isActive, out filterId, out columnId);

        IConditionMatcher matcher;
        switch (filterType)
        {
          case "QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters.ConditionFilterData, QUAREVIA.Monitor.Service.MonitorControllerContract":
            matcher = deserializeConditionFilterData(archive);
            break;
          case "QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters.RangeFilterData, QUAREVIA.Monitor.Service.MonitorControllerContract":
            matcher = deserializeRangeFilterData(archive);
            break;
          default:
            QUAREVIAUtils.Verify(false, "Not supported filter data type {0}", filterType);
            continue;
        }

        // A column that no longer exists drops the filter. Its bytes have already been read, so
        // the next entry still starts in the right place.
        var column = getColumnByUniqueName(columnId);
        if (column == null)
          continue;
        var matchers = new Dictionary<IPortfolioMonitorColumn, IList<IConditionMatcher>>
                        {
                          { column, new List<IConditionMatcher> { matcher } }
                        };
        var filter = new CompositeFilter(isActive, FilteringGroupOperator.And, matchers);
        _filtersMap.Add(filterId, filter);
      }
    }

    /// <summary>
    /// The leading version byte is read but not used. Each bound is a null flag followed by a
    /// string when present. Example: from null and to "10" give LessThanOrEqual "10"; from "5" and
    /// to null give GreaterThanOrEqual "5"; both present give Between "5" and "10".
    /// </summary>
    private static IConditionMatcher deserializeRangeFilterData(IBitReader archive)
    {
      byte version = archive.ReadByte();
      var filter = new SimpleFilter { IsInitialized = true, Operator = ConditionOperator.Between };

      var fromNull = archive.ReadBool();
      if (!fromNull)
        filter.Parameters[0] = archive.ReadString();
      var toNull = archive.ReadBool();
      if (!toNull)
        filter.Parameters[1] = archive.ReadString();
      // A range with both bounds missing is rejected.
      QUAREVIAUtils.Verify(!(fromNull && toNull), "At least one range shall be specified.");
      if (fromNull)
      {
        filter.Operator = ConditionOperator.LessThanOrEqual;
        filter.Parameters[0] = filter.Parameters[1];
        filter.Parameters[1] = string.Empty;
      }
      else if (toNull)
        filter.Operator = ConditionOperator.GreaterThanOrEqual;

      return ConditionMatcherFactory.CreateConditionMatcher(filter, DataType.Number);
    }

    private static IConditionMatcher deserializeConditionFilterData(IBitReader archive)
    {
      byte version = archive.ReadByte();

      // The stored flag selects whether the condition must be true or false.
      var matchState = archive.ReadBool() ? 
        ConditionOperator.IsTrue : ConditionOperator.IsFalse;
      var filter = new SimpleFilter { IsInitialized = true, Operator = matchState };

      return ConditionMatcherFactory.CreateConditionMatcher(filter, DataType.Bool);
    }

    /// <summary>
    /// Field order is a version byte, then the column's unique name, then the filter id as a
    /// string, then the active flag.
    /// </summary>
    private static void deserializeFilterDataBase(IBitReader archive, out bool isActive, out Guid filterId, out string columnId)
    {
      byte version = archive.ReadByte();
      columnId = archive.ReadString();
      filterId = new Guid(archive.ReadString());
      isActive = archive.ReadBool();
    }

    #endregion

    private IPortfolioMonitorColumn getColumnByUniqueName(string uniqueName)
    {
      foreach(var column in _dataSource.Columns)
        if (column.UniqueName == uniqueName)
          return column;
      return null;
    }

    /// <summary>
    /// Pairs the cell's condition states with the titles by index, so the state list must be at
    /// least as long as the title list.
    /// </summary>
    private static void accumulateCellConditionStates(IList<Pair<string, int>> conditionsWithCount, OutputCell cell)
    {
      IList<bool> conditions = cell.GetConditionsState();
      for(int i = 0; i < conditionsWithCount.Count; i++)
      {
        if (conditions[i])
          conditionsWithCount[i].Second++;
      }
    }

    /// <summary>
    /// Child rows are skipped, so each instrument appears once, under its top-level row.
    /// </summary>
    private static List<string> getParentRowsDisplaySymbol(IEnumerable<IPortfolioMonitorRow> rows)
    {
      var instruments = new List<string>();
      foreach (IPortfolioMonitorRow row in rows)
      {
        var parentRow = row.ParentRow;
        if (parentRow == null)
          instruments.Add(row.SymbolSpecification.DisplaySymbol);
      }

      return instruments;
    }

    #endregion

    #region Data members

    /// <summary>
    /// Written by Serialize; Deserialize accepts this version and version 0.
    /// </summary>
    private const int SERIALIZATION_VERSION = 1;
    private readonly IPortfolioMonitorDataSource _dataSource;
    private IDictionary<Guid, CompositeFilter> _filtersMap = new Dictionary<Guid, CompositeFilter>();
    private IList<IFilterData> _filtersData = new List<IFilterData>();
    private bool _hasActiveFilters;

    #endregion

  }
}
