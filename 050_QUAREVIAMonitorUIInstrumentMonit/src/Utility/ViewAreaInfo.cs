using System;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.Utility
{
  /// <summary>
  /// Class represents the context and view area information.
  /// </summary>
  internal sealed class ViewAreaInfo
  {
    #region Static members

    /// <summary>
    /// Read-only instance of <see cref="ViewAreaInfo"/> with <see cref="ViewAreaInfo.IsUnknown"/> property left <c>true</c>.
    /// </summary>
    public static readonly ViewAreaInfo Unknown = new ViewAreaInfo();

    #endregion Static members

    #region Public data members

    /// <summary>
    /// Monitor context.
    /// </summary>
    public readonly MonitorContext Context;

    /// <summary>
    /// Column.
    /// </summary>
    public readonly IVirtualTableColumnUI Column;

    /// <summary>
    /// Row.
    /// </summary>
    public readonly IVirtualTableRowUI Row;

    /// <summary>
    /// Table.
    /// </summary>
    public readonly IVirtualTableUI Table;

    #endregion Public data members

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewAreaInfo"/> class.
    /// </summary>
    /// <param name="context">Context.</param>
    /// <param name="column">Column.</param>
    /// <param name="row">Row.</param>
    /// <param name="table">Table.</param>
    public ViewAreaInfo(MonitorContext context, IVirtualTableColumnUI column, IVirtualTableRowUI row, IVirtualTableUI table)
    {
      // Nothing is validated here. Callers pass null for the parts that do not apply, for example
      // no column for a row header.
      Context = context;
      Column = column;
      Row = row;
      Table = table;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewAreaInfo"/> class.
    /// </summary>
    public ViewAreaInfo()
        : this(0, null, null, null)
    {
    }

    #endregion Constructor

    #region Properties

    /// <summary>
    /// Gets a value indicating whether <see cref="Column"/> is not <c>null</c>.
    /// </summary>
    public bool HasColumnInfo
    {
      get { return Column != null; }
    }

    /// <summary>
    /// Gets a value indicating whether <see cref="Row"/> is not <c>null</c>.
    /// </summary>
    public bool HasRowInfo
    {
      get { return Row != null; }
    }

    /// <summary>
    /// Gets a value indicating whether <see cref="Table"/> is not <c>null</c>.
    /// </summary>
    public bool HasTableInfo
    {
      get { return Table != null; }
    }

    /// <summary>
    /// Gets a value indicating whether <see cref="Column"/>, <see cref="Row"/> and <see cref="Table"/> is not <c>null</c>.
    /// </summary>
    public bool HasCellInfo
    {
      // A cell is known only when table, row and column are all present. A row or a column alone
      // is not enough.
      get { return HasTableInfo && HasRowInfo && HasColumnInfo; }
    }

    /// <summary>
    /// Gets a value indicating whether <see cref="Context"/> is specified.
    /// </summary>
    public bool IsUnknown
    {
      // This depends only on Context. An instance with null column and row can still be known, for
      // example a blank area.
      get { return Context == MonitorContext.Undefined; }
    }

    #endregion Properties

    /// <summary>
    /// Gets the <see cref="IVirtualTableCellUI"/> instance.
    /// </summary>
    /// <returns><see cref="IVirtualTableCellUI"/> instance if target of context representees intersection cell; <c>null</c> - otherwise.</returns>
    public IVirtualTableCellUI GetCellInfo()
    {
      // Returns without asking the table when any of the three parts is missing.
      if (!HasCellInfo)
        return null;

      return Table.GetCell(Column, Row);
    }

    /// <summary>
    /// Checks whether a condition could be added on the selected cell.
    /// </summary>
    /// <returns><c>True</c> if condition could be added; <c>False</c> - otherwise.</returns>
    public bool CanConditionBeAddedOnCell()
    {
      IVirtualTableCellUI cell = GetCellInfo();
      if (cell == null)
        return false;

      // Table is non-null here, because GetCellInfo returned a cell only after HasCellInfo checked
      // it.
      return Table.CanConditionBeAdded(cell);
    }

    /// <summary>
    /// Checks whether a custom object could be added on the selected row.
    /// </summary>
    /// <returns><c>True</c> if custom object could be added; <c>False</c> - otherwise.</returns>
    public bool IsCustomObject()
    {
      // Row-level checks need only the row and the table. The column is ignored even when present.
      if (!HasRowInfo || !HasTableInfo)
        return false;

      return Table.IsCustomObject(Row);
    }

    /// <summary>
    /// Checks whether a condition could be added on the selected row.
    /// </summary>
    /// <returns><c>True</c> if condition could be added; <c>False</c> - otherwise.</returns>
    public bool CanConditionBeAddedOnRow()
    {
      if (!HasRowInfo || !HasTableInfo)
        return false;

      return Table.CanConditionBeAdded(Row);
    }
    /// <summary>
    /// Checks whether a study could be added on the selected row.
    /// </summary>
    /// <returns><c>True</c> if study could be added; <c>False</c> - otherwise.</returns>
    public bool CanStudyBeAddedOnRow()
    {
      if (!HasRowInfo || !HasTableInfo)
        return false;

      return Table.CanStudyBeAdded(Row);
    }

    /// <summary>
    /// Gets <see cref="MonitorContextInfo"/> on which point context representee.
    /// </summary>
    /// <returns><see cref="MonitorContextInfo"/> instance.</returns>
    public MonitorContextInfo GetContextInfo()
    {
      // Ids are the indexes of the row and column, or null when they are missing. For example, a
      // row header at row index 3 gives RowId 3 and ColumnId null.
      var contextInfo = new MonitorContextInfo
      {
        Context = Context,
        RowId = HasRowInfo ? Row.Index : (int?) null,
        ColumnId = HasColumnInfo ? Column.Index : (int?) null
      };

      return contextInfo;
    }
  }
}
