/*
 * Keeps the button and spin cells of trading control columns in step with the trading controller,
 * following the same path as the value cell manager. UpdateCells enables each column from
 * IsColumnEnabled, and UpdateCell picks ButtonCell or SpinCell by entity type. UpdateCellState
 * then compares the IValueOutput the controller returns with the ValueOutput held by the existing
 * cell, calling CreateCell only when a cell has to appear or change.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers
{
   internal sealed class DataSourceTradingControlCellManager
      : DataSourceValueCellManager<PortfolioMonitorTradingColumn>
   {
      /// <summary>
      /// Supplies the control outputs and the trading-enabled flag; these cells need no
      /// notification managers.
      /// </summary>
      private readonly ITradingController _tradingController;

      public DataSourceTradingControlCellManager(PortfolioMonitorDataSource dataSource,
                                                 ITradingController tradingController,
                                                 CellComparisonManager cellComparisonManager)
         : base(dataSource, cellComparisonManager)
      {
         _tradingController = QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.EnsureArgumentNotNull(tradingController, "tradingController");

      }
      protected override IEnumerable<IPortfolioMonitorColumn> GetColumns()
      {
         // Only columns passing TradingControlColumnFilter are updated here. The seven button
         // types and two spin types below are the only ones this manager can build.
         return DataSource.GetColumns(ColumnTypeFilter.TradingControlColumnFilter);
      }
      /// <summary>
      /// Must stay in step with CreateCell: an existing cell of another class is treated as
      /// changed, so a mismatch would replace the cell on every update.
      /// </summary>
      protected override void UpdateCell(PortfolioMonitorTradingColumn column,
                                         IPortfolioMonitorRow row)
      {
         TradingEntityType tradingEntityType = column.TradingEntitySpecification.TradingEntityType;

         switch (tradingEntityType)
         {
            case TradingEntityType.AveragePositionDefaultStopOrderTicks:
            case TradingEntityType.AveragePositionDefaultProfitOrderTicks:
            case TradingEntityType.AveragePositionDefaultStopOrderPercent:
            case TradingEntityType.AveragePositionDefaultProfitOrderPercent:
            case TradingEntityType.FlattenPosition:
            case TradingEntityType.CancelAllOrders:
            case TradingEntityType.ReversePosition:
            {
               // The three position actions and the four default stop or profit settings all use
               // ButtonCell with ButtonCellData values.
               UpdateCellState<ButtonCell, ButtonCellData>(column, row);
               break;
            }
            case TradingEntityType.DefaultOrderQuantity:
            case TradingEntityType.DefaultToggleQuantity1:
            {
               UpdateCellState<SpinCell, SpinCellData>(column, row);
               break;
            }
            default:
            {
               QUAREVIAUtils.Verify(false, "Invalid trading entity type: {0}.", tradingEntityType);
               break;
            }
         }
      }

      protected override object GetOutput<T>(PortfolioMonitorTradingColumn column,
                                             IPortfolioMonitorRow row)
      {
         return getTradingControlOutput<T>(column, row);
      }

      /// <summary>
      /// The returned ValueOutput is compared by reference with the controller's output in
      /// UpdateCellState, so the cell stays only as long as the controller returns the same
      /// instance.
      /// </summary>
      protected override object GetCellOutput<TValue>(Cells.CellBase cell)
      {
         return QUAREVIAUtils.Cast<Cells.CellBase, TradingControlCell<TValue>>(cell).ValueOutput;
      }

      protected override Cells.CellBase CreateCell(PortfolioMonitorTradingColumn column,
                                                   IPortfolioMonitorRow row)
      {
         TradingEntityType tradingEntityType = column.TradingEntitySpecification.TradingEntityType;

         switch (tradingEntityType)
         {
            case TradingEntityType.AveragePositionDefaultStopOrderTicks:
            case TradingEntityType.AveragePositionDefaultProfitOrderTicks:
            case TradingEntityType.AveragePositionDefaultStopOrderPercent:
            case TradingEntityType.AveragePositionDefaultProfitOrderPercent:
            case TradingEntityType.FlattenPosition:
            case TradingEntityType.CancelAllOrders:
            case TradingEntityType.ReversePosition:
            {
               // ButtonCell and SpinCell take the output after the column and row, unlike the
               // trading value cells, which take it first.
               return new ButtonCell(column,
                                     row,
                                     getTradingControlOutput<ButtonCellData>(column, row),
                                     CellComparisonManager);
            }
            case TradingEntityType.DefaultOrderQuantity:
            case TradingEntityType.DefaultToggleQuantity1:
            {
               return new SpinCell(column,
                                   row,
                                   getTradingControlOutput<SpinCellData>(column, row),
                                   CellComparisonManager);
            }
            default:
            {
               QUAREVIAUtils.Verify(false, "Invalid trading entity type: {0}", tradingEntityType);

               return null;
            }
         }
      }

      /// <summary>
      /// Every control column follows the single IsTradingEnabled flag; the column itself is not
      /// consulted.
      /// </summary>
      protected override bool IsColumnEnabled(PortfolioMonitorTradingColumn column)
      {
         return _tradingController.IsTradingEnabled;
      }

      /// <summary>
      /// Requests a plain IValueOutput rather than the subscribable output the value cells use,
      /// keyed by entity id, symbol id and distance. The row is cast to PortfolioMonitorRow to read
      /// its distance, so any other IPortfolioMonitorRow implementation throws InvalidCastException
      /// here.
      /// </summary>
      private IValueOutput<T> getTradingControlOutput<T>(PortfolioMonitorTradingColumn column, IPortfolioMonitorRow row)
      {
         PortfolioMonitorRow portfolioMonitorRow = (PortfolioMonitorRow)row;
         return _tradingController.GetTradingOutput<IValueOutput<T>>(column.TradingEntityId,
                                                                     row.SymbolId, portfolioMonitorRow.GetDistance());
      }
   }
}
