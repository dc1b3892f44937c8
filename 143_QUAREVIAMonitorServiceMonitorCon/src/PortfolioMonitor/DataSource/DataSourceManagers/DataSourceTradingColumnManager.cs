/*
 * Builds the portfolio monitor's trading columns from what the trading controller reports.
 * ColumnsIds supplies the trading entity ids, and CreateColumn turns one id into a
 * PortfolioMonitorTradingColumn carrying the controller's specification and a ColumnType derived
 * from the entity type. GetColumnId maps an existing column back to its id, and the base class is
 * given TradingColumnFilter to select the columns it works on.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using ColumnType = QUAREVIA.Monitor.Domain.Data.ColumnType;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers
{
   internal sealed class DataSourceTradingColumnManager
      : DataSourceValueColumnManagerBase<TradingEntityId>
   {
      /// <summary>
      /// Supplies both the list of trading entity ids and the specification for each one.
      /// </summary>
      private readonly ITradingController _tradingController;

      public DataSourceTradingColumnManager(PortfolioMonitorDataSource dataSource,
                                            ITradingController tradingController) :
         base(dataSource, ColumnTypeFilter.TradingColumnFilter)
      {
         _tradingController = QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.EnsureArgumentNotNull(tradingController, "tradingController");
      }

      /// <summary>
      /// The cast assumes every column passed here is a PortfolioMonitorTradingColumn; any other
      /// column type throws InvalidCastException.
      /// </summary>
      protected override TradingEntityId GetColumnId(IPortfolioMonitorColumn column)
      {
         return ((PortfolioMonitorTradingColumn)column).TradingEntityId;
      }

      /// <summary>
      /// Looks up the specification once and uses its TradingEntityType to pick the column type.
      /// For example, an id whose specification says AskSize yields a column of type TradingVolume.
      /// </summary>
      protected override IPortfolioMonitorColumn CreateColumn(TradingEntityId id)
      {
         TradingEntitySpecification tradingEntitySpecification = _tradingController.GetTradingEntitySpecification(id);

         return new PortfolioMonitorTradingColumn(id,
                                                  tradingEntitySpecification,
                                                  getTradingColumnType(tradingEntitySpecification.TradingEntityType));
      }

      protected override IEnumerable<TradingEntityId> ColumnsIds
      {
         get
         {
            // Each read of this property asks the controller anew for its ids.
            return _tradingController.GetTradingEntityIds();
         }
      }

      /// <summary>
      /// Maps each trading entity type to its ColumnType. Several types share one value, as with
      /// Ask and Bid, which both give TradingBidAsk.
      /// </summary>
      private static ColumnType getTradingColumnType(QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType tradingEntityType)
      {
         switch (tradingEntityType)
         {
            case TradingEntityType.Ask:
            case TradingEntityType.Bid:
            {
               return ColumnType.TradingBidAsk;
            }
            case TradingEntityType.AverageBuyPrice:
            case TradingEntityType.AverageSellPrice:
            case TradingEntityType.BracketOrderPriceDifferensBetweenActiveAndChildSLAndTPInTicks:
            case TradingEntityType.BracketOrderPriceDifferensBetweenActiveAndChildSLAndTP:
            case TradingEntityType.AverageBuyOrderPrice:
            case TradingEntityType.AverageSellOrderPrice:
            case TradingEntityType.CustomerVsBookInTicks:
            case TradingEntityType.CustomerVsBook:
            case TradingEntityType.PriceDifferenceBetweenBestBidAndWorkingEntryBuyLimit:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingEntrySellLimit:
            case TradingEntityType.PriceDifferenceBetweenBestBidAndWorkingEntryBuyLimitInTicks:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingEntrySellLimitInTicks:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingBuyStop:
            case TradingEntityType.PriceDifferenceBetweenBestBidAndWorkingSellStop:
            case TradingEntityType.PriceDifferenceBetweenBestAskAndWorkingBuyStopInTicks:
            {
               // Price differences and average prices, including the InTicks variants, all map to
               // TradingDecimal, while the account figures below use the separate
               // TradingDecimalColumn value.
               return ColumnType.TradingDecimal;
            }
            case TradingEntityType.BidSize:
            case TradingEntityType.AskSize:
            case TradingEntityType.NetDelta:
            case TradingEntityType.Size:
            {
               return ColumnType.TradingVolume;
            }
            case TradingEntityType.AccountBalance:
            case TradingEntityType.AccountCashAvailableForWithdrawal:
            {
               return ColumnType.TradingDecimalColumn;

            }
            // Both default quantity types share TradingQuantity, while each stop and profit
            // default below gets its own type, split by percent and ticks.
            case TradingEntityType.DefaultOrderQuantity:
            case TradingEntityType.DefaultToggleQuantity1:
            {
               return ColumnType.TradingQuantity;
            }
            case TradingEntityType.AveragePositionDefaultStopOrderPercent:
            {
               return ColumnType.TradingAveragePositionStopPercent;
            }
            case TradingEntityType.AveragePositionDefaultStopOrderTicks:
            {
               return ColumnType.TradingAveragePositionStopTicks;
            }
            case TradingEntityType.AveragePositionDefaultProfitOrderPercent:
            {
               return ColumnType.TradingAveragePositionProfitPercent;
            }
            case TradingEntityType.AveragePositionDefaultProfitOrderTicks:
            {
               return ColumnType.TradingAveragePositionProfitTicks;
            }
            case TradingEntityType.FlattenPosition:
            {
               return ColumnType.TradingFlattenPosition;
            }
            // Exit orders for long positions share the buy column type, and exit orders for short
            // positions share the sell column type.
            case TradingEntityType.WorkingEntryBuyOrders:
            case TradingEntityType.WorkingLongPositionExitOrders:
            {
               return ColumnType.TradingWorkingEntryBuyOrders;
            }
            case TradingEntityType.WorkingEntrySellOrders:
            case TradingEntityType.WorkingShortPositionExitOrders:
            {
               return ColumnType.TradingWorkingEntrySellOrders;
            }
            // Every working order count maps to TradingPositionsCount.
            case TradingEntityType.WorkingOrdersCount:
            case TradingEntityType.WorkingBuyOrderCount:
            case TradingEntityType.WorkingSellOrderCount:
            case TradingEntityType.WorkingEntryBuyMarketOrdersCount:
            case TradingEntityType.WorkingEntrySellMarketOrdersCount:
            case TradingEntityType.WorkingEntryBuyLimitOrdersCount:
            case TradingEntityType.WorkingEntrySellLimitOrdersCount:
            {
               return ColumnType.TradingPositionsCount;
            }
            case TradingEntityType.CancelAllOrders:
            {
               return ColumnType.TradingCancelAllOrders;
            }
            case TradingEntityType.ReversePosition:
            {
               return ColumnType.TradingReversePosition;
            }
            default:
            {
               // An unknown type is reported through Verify and, if execution continues, the
               // column gets ColumnType.Undefined.
               QUAREVIAUtils.Verify(false,
                      "Incorrect value of trading entity type: {0}.",
                      tradingEntityType);

               return ColumnType.Undefined;
            }
         }
      }
   }
}
