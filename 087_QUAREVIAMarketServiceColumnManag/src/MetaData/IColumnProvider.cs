/*
 * Describes a named source of column metadata: its columns looked up by ColumnTypeId, their
 * categories, and readiness flags for the metadata and the columns, with events for readiness and
 * column changes.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Market.Service.ColumnManagerContract.Column;


namespace QUAREVIA.Market.Service.ColumnManager.MetaData
{
  /// <summary>
  /// Declares main features of columns provider.
  /// </summary>
  internal interface IColumnProvider
  {
    string Name
    {
      get;
    }

    /// <summary>
    /// Keyed by ColumnTypeId, so each type id maps to at most one Column.
    /// </summary>
    IDictionary<ColumnTypeId, Column> Columns
    {
      get;
    }

    IEnumerable<ColumnCategory> Categories
    {
      get;
    }

    bool IsMetaDataReady
    {
      get;
    }

    event EventHandler<EventArgs> IsMetaDataReadyChanged;

    bool AreColumnsReady
    {
      get;
    }

    event EventHandler<EventArgs> ColumnsChanged;
  }
}
