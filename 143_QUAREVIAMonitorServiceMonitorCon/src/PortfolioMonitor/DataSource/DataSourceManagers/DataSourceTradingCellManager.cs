/*
 * Keeps the value cells of trading columns in step with the trading controller. The base class's
 * UpdateCells sets each column's enabled flag from IsColumnEnabled and then calls UpdateCell for
 * every row. UpdateCell picks the cell class and value type from the column's trading entity type
 * and hands them to UpdateCellState. That method fetches the output through GetOutput, compares it
 * with the existing cell's output from GetCellOutput, and calls CreateCell only when a cell must
 * appear or change. UpdateCell and CreateCell must map each entity type to the same cell class and
 * value type; otherwise the comparison finds no matching cell and rebuilds it on every update.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers
{
   internal sealed class DataSourceTradingCellManager
      : DataSourceValueCellManager<PortfolioMonitorTradingColumn>
   {
      /// <summary>
      /// Passed only to WorkingOrderTradingCell instances created for the four working-order list
      /// types.
      /// </summary>
      private readonly IVisualTradingNotificationsManager _visualTradingNotificationsManager;
      /// <summary>
      /// Source of every output this manager reads, of the trading-enabled flag, and of the order
      /// price highlighting manager given to price cells.
      /// </summary>
      private readonly ITradingController _tradingController;
      /// <summary>
      /// Stored as given and handed only to PriceCell instances for Ask and Bid.
      /// </summary>
      private readonly NotificationsManagerBase<IPortfolioMonitorCell, TradeStatusNotificationState> _tradeStatusNotificationManager;

      public DataSourceTradingCellManager(PortfolioMonitorDataSource dataSource,
                                          ITradingController tradingController,
                                          CellComparisonManager cellComparisonManager,
                                          IVisualTradingNotificationsManager visualTradingNotificationsManager,
                                          NotificationsManagerBase<IPortfolioMonitorCell, TradeStatusNotificationState> tradeStatusNotificationManager)
         : base(dataSource, cellComparisonManager)
      {
         _tradingController = QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.EnsureArgumentNotNull(tradingController, "tradingController");
         _visualTradingNotificationsManager = QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.EnsureArgumentNotNull(visualTradingNotificationsManager, "visualTradingNotificationsManager");

         _tradeStatusNotificationManager = tradeStatusNotificationManager;
      }

      /// <summary>
      /// The filter decides which columns this manager sees. Entity types outside the six groups
      /// below, such as FlattenPosition or DefaultOrderQuantity, land in the default branches of
      /// UpdateCell and CreateCell if the filter passes them.
      /// </summary>
      protected override IEnumerable<IPortfolioMonitorColumn> GetColumns()
      {
         return DataSource.GetColumns(ColumnTypeFilter.TradingValueColumnFilter);
      }

      /// <summary>
      /// Chooses the cell class and value type for UpdateCellState, and each group must match the
      /// group in CreateCell, because UpdateCellState treats an existing cell of another class as
      /// different and replaces it. For example, a Bid column checks for a PriceCell whose output
      /// carries PriceData values, while a WorkingBuyOrderCount column checks for a PositionCell
      /// with decimal values.
      /// </summary>
      protected override void UpdateCell(PortfolioMonitorTradingColumn column,
                                         IPortfolioMonitorRow row)
      {
         TradingEntityType tradingEntityType = column.TradingEntitySpecification.TradingEntityType;

         switch (tradingEntityType)
         {
            case TradingEntityType.Ask:
            case TradingEntityType.Bid:
            {
               UpdateCellState<PriceCell, PriceData>(column, row);
               break;
            }
            case TradingEntityType.AverageBuyPrice:
            case TradingEntityType.AverageSellPrice:
            case TradingEntityType.BracketOrderPriceDifferensBetweenActiveAndChildSLAndTP:
            case TradingEntityType.BracketOrderPriceDifferensBetweenActiveAndChildSLAndTPInTicks:
            case TradingEntityType.AverageBuyOrderPrice:
            case TradingEntityType.AverageSellOrderPrice:
            case TradingEntityType.CustomerVsBook:
            case TradingEntityType.CustomerVsBookInTicks:
            case TradingEntityType.PriceDifferenceBetweenBestBidAndWorkingEntryBuyLimit:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingEntrySellLimit:
            case TradingEntityType.PriceDifferenceBetweenBestBidAndWorkingEntryBuyLimitInTicks:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingEntrySellLimitInTicks:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingBuyStop:
            case TradingEntityType.PriceDifferenceBetweenBestBidAndWorkingSellStop:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingBuyStopInTicks:
            {
               // The plain and InTicks price differences share DoubleTradingCell with double
               // values.
               UpdateCellState<DoubleTradingCell, double>(column, row);
               break;
            }
            case TradingEntityType.WorkingOrdersCount:
            case TradingEntityType.WorkingBuyOrderCount:
            case TradingEntityType.WorkingSellOrderCount:
            case TradingEntityType.WorkingEntryBuyMarketOrdersCount:
            case TradingEntityType.WorkingEntrySellMarketOrdersCount:
            case TradingEntityType.WorkingEntryBuyLimitOrdersCount:
            case TradingEntityType.WorkingEntrySellLimitOrdersCount:
            {
               // Order counts use PositionCell with decimal values: the same value type as the
               // account figures below, but a different cell class.
               UpdateCellState<PositionCell, decimal>(column, row);
               break;
            }
            case TradingEntityType.BidSize:
            case TradingEntityType.AskSize:
            case TradingEntityType.NetDelta:
            case TradingEntityType.Size:
            {
               UpdateCellState<VolumeCell, VolumeData>(column, row);
               break;
            }
            case TradingEntityType.AccountBalance:
            case TradingEntityType.AccountCashAvailableForWithdrawal:
            {
               UpdateCellState<DecimalTradingCell, decimal>(column, row);
               break;
            }
            case TradingEntityType.WorkingEntryBuyOrders:
            case TradingEntityType.WorkingEntrySellOrders:
            case TradingEntityType.WorkingLongPositionExitOrders:
            case TradingEntityType.WorkingShortPositionExitOrders:
            {
               UpdateCellState<WorkingOrderTradingCell, WorkingOrderTradingCellData>(column, row);
               break;
            }
            default:
            {
               // Reports the unknown type through Verify; no cell is touched for it.
               QUAREVIAUtils.Verify(false, "Invalid trading entity type: {0}.", tradingEntityType);
               break;
            }
         }
      }

      /// <summary>
      /// Forwards T, the value type UpdateCellState asks for, so the output requested from the
      /// controller is an ISubscribableValueOutput of that type.
      /// </summary>
      protected override object GetOutput<T>(PortfolioMonitorTradingColumn column,
                                             IPortfolioMonitorRow row)
      {
         return getTradingOutput<T>(column, row);
      }

      /// <summary>
      /// UpdateCellState compares this output with a freshly fetched one using reference inequality
      /// on object. A cell therefore counts as unchanged only when the controller hands back the
      /// very same output instance.
      /// </summary>
      protected override object GetCellOutput<TValue>(Cells.CellBase cell)
      {
         return QUAREVIAUtils.Cast<Cells.CellBase, TradingCell<TValue>>(cell).SubscribableValueOutput;
      }

      /// <summary>
      /// Called by UpdateCellState only after it has decided a new cell is needed. It fetches the
      /// output again rather than reusing the one UpdateCellState compared, and passes it with the
      /// column, row and comparison manager to the new cell.
      /// </summary>
      protected override Cells.CellBase CreateCell(PortfolioMonitorTradingColumn column,
                                                   IPortfolioMonitorRow row)
      {
         TradingEntityType tradingEntityType = column.TradingEntitySpecification.TradingEntityType;

         switch (tradingEntityType)
         {
            case TradingEntityType.Ask:
            case TradingEntityType.Bid:
            {
               // Price cells also receive the controller's order price highlighting manager and
               // the trade status notification manager.
               return new PriceCell(getTradingOutput<PriceData>(column, row),
                                    column,
                                    row,
                                    CellComparisonManager,
                                    _tradingController.OrderPriceHighlightingManager,
                                    _tradeStatusNotificationManager);
            }
            case TradingEntityType.AverageBuyPrice:
            case TradingEntityType.AverageSellPrice:
            case TradingEntityType.BracketOrderPriceDifferensBetweenActiveAndChildSLAndTP:
            case TradingEntityType.BracketOrderPriceDifferensBetweenActiveAndChildSLAndTPInTicks:
            case TradingEntityType.AverageBuyOrderPrice:
            case TradingEntityType.AverageSellOrderPrice:
            case TradingEntityType.CustomerVsBook:
            case TradingEntityType.CustomerVsBookInTicks:
            case TradingEntityType.PriceDifferenceBetweenBestBidAndWorkingEntryBuyLimit:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingEntrySellLimit:
            case TradingEntityType.PriceDifferenceBetweenBestBidAndWorkingEntryBuyLimitInTicks:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingEntrySellLimitInTicks:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingBuyStop:
            case TradingEntityType.PriceDifferenceBetweenBestBidAndWorkingSellStop:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingBuyStopInTicks:
            {
               return new DoubleTradingCell(getTradingOutput<double>(column, row),
                                            column,
                                            row,
                                            CellComparisonManager);
            }
            case TradingEntityType.WorkingOrdersCount:
            case TradingEntityType.WorkingBuyOrderCount:
            case TradingEntityType.WorkingSellOrderCount:
            case TradingEntityType.WorkingEntryBuyMarketOrdersCount:
            case TradingEntityType.WorkingEntrySellMarketOrdersCount:
            case TradingEntityType.WorkingEntryBuyLimitOrdersCount:
            case TradingEntityType.WorkingEntrySellLimitOrdersCount:
            {
               return new PositionCell(getTradingOutput<decimal>(column, row),
                                       column,
                                       row,
                                       CellComparisonManager);
            }
            case TradingEntityType.BidSize:
            case TradingEntityType.AskSize:
            case TradingEntityType.NetDelta:
            case TradingEntityType.Size:
            {
               return new VolumeCell(getTradingOutput<VolumeData>(column, row),
                                     column,
                                     row,
                                     CellComparisonManager);
            }
            case TradingEntityType.AccountBalance:
            case TradingEntityType.AccountCashAvailableForWithdrawal:
            {
               return new DecimalTradingCell(getTradingOutput<decimal>(column, row),
                                         column,
                                         row,
                                         CellComparisonManager);
            }
            case TradingEntityType.WorkingEntryBuyOrders:
            case TradingEntityType.WorkingEntrySellOrders:
            case TradingEntityType.WorkingLongPositionExitOrders:
            case TradingEntityType.WorkingShortPositionExitOrders:
            {
               return new WorkingOrderTradingCell(getTradingOutput<WorkingOrderTradingCellData>(column, row),
                                                  column,
                                                  row,
                                                  CellComparisonManager,
                                                  _visualTradingNotificationsManager);
            }
            default:
            {
               // After Verify reports the unknown type, null is returned as the cell.
               QUAREVIAUtils.Verify(false, "Invalid trading entity type: {0}", tradingEntityType);

               return null;
            }

         }
      }

      /// <summary>
      /// The column argument is ignored, so every trading value column is enabled or disabled
      /// together by the controller's IsTradingEnabled flag. UpdateCells writes that flag onto the
      /// column before updating its rows.
      /// </summary>
      protected override bool IsColumnEnabled(PortfolioMonitorTradingColumn column)
      {
         return _tradingController.IsTradingEnabled;
      }

      /// <summary>
      /// Looks up the output for one cell by the column's trading entity id, the row's symbol id
      /// and the row's distance. For example, a Bid column on a row for symbol S at distance 2 asks
      /// the controller for the Bid output of S at distance 2. The constraint matches the base
      /// class's GetOutput, so T can be forwarded unchanged.
      /// </summary>
      private QUAREVIA.Market.Domain.Data.Output.ISubscribableValueOutput<T> getTradingOutput<T>(PortfolioMonitorTradingColumn column, IPortfolioMonitorRow row)
         where T : System.IComparable<T>, System.IEquatable<T>
      {
         int distance = row.GetDistance();
         return _tradingController.GetTradingOutput<QUAREVIA.Market.Domain.Data.Output.ISubscribableValueOutput<T>>(column.TradingEntityId, row.SymbolId, distance);
      }
   }
}
