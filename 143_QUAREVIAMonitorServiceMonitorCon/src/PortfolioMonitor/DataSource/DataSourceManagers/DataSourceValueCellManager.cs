using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers
{
   /// <summary>
   /// Base for the managers that keep one kind of cell in sync for each column and row pair.
   /// Subclasses choose the columns, the cell type and the output source.
   /// </summary>
   internal abstract class DataSourceValueCellManager<TColumn>
      where TColumn : IPortfolioMonitorColumn
   {
      /// <summary>
      /// Current data source object.
      /// </summary>
      protected readonly PortfolioMonitorDataSource DataSource;
      /// <summary>
      /// Cell comparison manager.
      /// </summary>
      protected readonly CellComparisonManager CellComparisonManager;

      /// <summary>
      /// Gets sequence of columns.
      /// </summary>
      /// <returns>Sequence of columns.</returns>
      protected abstract IEnumerable<IPortfolioMonitorColumn> GetColumns();

      /// <summary>
      /// Updates cell with current data.
      /// </summary>
      /// <param name="column">Column of cell which is needed to update.</param>
      /// <param name="row">Row of cell which is needed to update.</param>
      protected abstract void UpdateCell(TColumn column, IPortfolioMonitorRow row);

      /// <summary>
      /// Gets cell output.
      /// </summary>
      /// <typeparam name="T">Cell value type.</typeparam>
      /// <param name="column">Column of cell.</param>
      /// <param name="row">Row of cell.</param>
      /// <returns>Cell output.</returns>
      protected abstract object GetOutput<T>(TColumn column, IPortfolioMonitorRow row)
         where T : System.IComparable<T>, System.IEquatable<T>;

      /// <summary>
      /// Gets cell output.
      /// </summary>
      /// <typeparam name="TValue">Cell value type.</typeparam>
      /// <param name="cell">Current cell.</param>
      /// <returns>Cell output.</returns>
      protected abstract object GetCellOutput<TValue>(CellBase cell)
       where TValue : System.IComparable<TValue>, System.IEquatable<TValue>;

      /// <summary>
      /// Creates cell.
      /// </summary>
      /// <param name="column">Column of cell.</param>
      /// <param name="row">Row of cell.</param>
      /// <returns>Cell data object.</returns>
      protected abstract CellBase CreateCell(TColumn column,
                                             IPortfolioMonitorRow row);

      /// <summary>
      /// Initializes a new instance of the <see cref="DataSourceValueCellManager"/>
      /// class.
      /// </summary>
      /// <param name="dataSource">Current data source object.</param>
      /// <param name="cellComparisonManager">Cell comparison manager.</param>
      protected DataSourceValueCellManager(PortfolioMonitorDataSource dataSource,
                                           CellComparisonManager cellComparisonManager)
      {
         this.DataSource = QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.EnsureArgumentNotNull(dataSource, "dataSource");
         this.CellComparisonManager = QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.EnsureArgumentNotNull(cellComparisonManager, "cellComparisonManager");
      }

      /// <summary>
      /// Updates all cells.
      /// </summary>
      public void UpdateCells()
      {
         IEnumerable<IPortfolioMonitorColumn> columns = GetColumns();
         IEnumerable<IPortfolioMonitorRow> rows = GetRows();

         foreach (IPortfolioMonitorColumn columnInterface in columns)
         {
            // The cast is unchecked; GetColumns must return only TColumn columns that derive from
            // PortfolioMonitorColumnBase.
            TColumn column = (TColumn)columnInterface;

            ((PortfolioMonitorColumnBase)(object)column).IsEnabled = IsColumnEnabled(column);

            // The foreach casts each row to PortfolioMonitorRow, so an override of GetRows must
            // return only that type.
            foreach (PortfolioMonitorRow row in rows)
            {
               UpdateCell(column, row);
            }
         }
      }

      /// <summary>
      /// Gets sequence of rows.
      /// </summary>
      /// <returns>Portfolio monitor rows.</returns>
      protected virtual IEnumerable<IPortfolioMonitorRow> GetRows()
      {
         return DataSource.Rows;
      }

      /// <summary>
      /// Update cell state.
      /// </summary>
      /// <typeparam name="TCell">Type of cell.</typeparam>
      /// <typeparam name="TValue">Type of value of cell.</typeparam>
      /// <param name="column">Current column.</param>
      /// <param name="row">Current row.</param>
      protected void UpdateCellState<TCell, TValue>(TColumn column,
                                                    IPortfolioMonitorRow row)
         where TCell : CellBase
         where TValue : System.IComparable<TValue>, System.IEquatable<TValue>
      {
         // A symbol that is not yet resolved gets no output, which empties the cell instead of
         // asking the controller for data.
         object newCellOutput = row.SymbolSpecification.ResolveState != ResolveState.Resolved ?
             null : GetOutput<TValue>(column, row);
         CellBase currentCell = DataSource.GetCellData(row, column);
         TCell tradingCell = currentCell as TCell;

         // An empty cell is a placeholder object, not null, so the presence check tests for
         // EmptyCell.
         bool hadCell = !(currentCell is EmptyCell);
         bool haveCell = newCellOutput != null;
         // Reference comparison: a new output instance counts as a change even if it holds equal
         // values. A cell of another type always counts as different.
         bool haveDifferentCell = tradingCell == null
                                 || newCellOutput != GetCellOutput<TValue>(tradingCell);

         // The cell is replaced only when it appears, disappears or changes output, so unchanged
         // cells keep their state. When there is no cell before and none after, nothing is done.
         if (hadCell != haveCell || (hadCell && haveDifferentCell))
         {
            if (haveCell)
            {
               CellBase newCell = CreateCell(column, row);
               DataSource.SetCellData(column, row, newCell);
            }
            else
            {
               DataSource.EmptyCell(column, row, IndicatorData.Empty);
            }
         }
         
      }

      /// <summary>
      /// Determines whether the specified column is enabled.
      /// </summary>
      /// <param name="column">Column to check.</param>
      /// <returns>True if the specified column is enabled; otherwise false.</returns>
      protected virtual bool IsColumnEnabled(TColumn column)
      {
         return true;
      }
   }
}
