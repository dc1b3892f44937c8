using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;

using QUAREVIA.Options.OptionWindow.Controller.Contract;

namespace QUAREVIA.Options.OptionWindow.UI.Contract {

  /// <summary>
  /// Every index argument and return value is in data source order, not in visual order.
  /// </summary>
  public interface IOptionWindowControl : IArchiveSerializable {

    #region Attach/Detach data
    
    /// <summary>
    /// Binds the grid to the data source; its column and row indices are the ones used below.
    /// </summary>
    void AttachDataSource(IOptionWindowDataSource dataSource);

    void ShowSymbolEntryControl(string initialText);

    /// <summary>
    /// Visibility is checked with data source indices.
    /// </summary>
    bool IsColumnVisible(int dataSourceColumnIndex);

    bool IsRowVisible(int dataSourceRowIndex);

    void Refresh();
    #endregion

    #region Misc
    void Synchronize();

    int GetFocusedColumnIndex();

    int GetFocusedRowIndex();

    void SetFocusedRowIndex(int dataSourceRowIndex);

    int GetTopRowIndex();

    void SetTopRowIndex(int dataSourceRowIndex);

    void CenterRow(int dataSourceRowIndex);

    /// <summary>
    /// Returns data source row indices in the order they are displayed.
    /// </summary>
    IEnumerable<int> GetOrderedRowIndices();

    IEnumerable<int> GetOrderedColumnIndices();

    void ScrollToLeft();
    
    /// <summary>
    /// Positions the strike band relative to the call and put bands.
    /// </summary>
    void MoveStrikeBand(ItemRelativePosition position);

    /// <summary>
    /// A null selectedId means no series is selected.
    /// </summary>
    void UpdateOptionSeries(IEnumerable<OptionSeries> optionSeries, int? selectedId);
    #endregion

    #region Events
    /// <summary>
    /// Occurs when OptionSeries is changed.
    /// </summary>
    event EventHandler<DataEventArgs<OptionSeries>> OptionSeriesChanged;

    /// <summary>
    /// Occurs when symbol is entered using symbol entry component.
    /// </summary>
    event EventHandler<SymbolEnteredEventArgs> SymbolEntered;

    /// <summary>
    /// Occurs when cell visibility is changed.
    /// </summary>
    event EventHandler<EventArgs> CellVisibilityChanged;

    /// <summary>
    /// Occurs when the control requests removing columns from the specified option window data source.
    /// These columns are currently not visible in the control.
    /// </summary>
    event EventHandler<DataEventArgs<IEnumerable<IOptionWindowColumn>>> ColumnsRemovalRequested;

    /// <summary>
    /// Occurs when the focused cell is changed.
    /// </summary>
    event EventHandler<FocusedCellChangedEventArgs> FocusedCellChanged;

    /// <summary>
    /// Occurs when the control requests to adjust its layout.
    /// </summary>
    event EventHandler<EventArgs> LayoutChanged;

    /// <summary>
    /// Occurs when the control requests to show a context menu.
    /// </summary>
    event EventHandler<ContextMenuRequestedEventArgs> ContextMenuRequested;

    /// <summary>
    /// Occurs when the control currently focused area is requested to execute a command.
    /// </summary>
    event EventHandler<CommandExecutionRequestedEventArgs> CommandExecutionRequested;
    #endregion

  }

}
