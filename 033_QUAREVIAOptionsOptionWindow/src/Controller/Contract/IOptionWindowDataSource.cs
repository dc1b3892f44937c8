using System;
using System.Collections.Generic;
using System.Data;

namespace QUAREVIA.Options.OptionWindow.Controller.Contract {

  /// <summary>
  /// Provides a data source for option window columns and rows.
  /// </summary>
  public interface IOptionWindowDataSource {

    /// <summary>
    /// DataTable that contains cells that are represented by the data source.
    /// </summary>
    DataTable DataTable { get; }

    /// <summary>
    /// Columns that are represented by the data source.
    /// </summary>
    IEnumerable<IOptionWindowColumn> Columns { get; }

    /// <summary>
    /// Rows that are represented by the data source.
    /// </summary>
    IEnumerable<IOptionWindowRow> Rows { get; }

    /// <summary>
    /// Indices refer to data source order, not to the visible grid order.
    /// </summary>
    IOptionWindowCell GetCell(int rowIndex, int columnIndex);

    /// <summary>
    /// The key is a column's BandKey.
    /// </summary>
    IOptionWindowBand GetBand(string bandKey);

    /// <summary>
    /// Gets last change date/time for option data or null if time is not provided.
    /// </summary>
    DateTime? LineTime { get; }

  }

}
