/*
 * Supplies tooltip text for working-order cells. When a cell holds only output-price orders and
 * exactly one order state matches its column, row and distance, it asks order graphics to create a
 * tooltip provider. That provider is cached and reused until Reset or Dispose releases it.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    /// <summary>
    /// Manages order tooltips cell.
    /// </summary>
    internal sealed class OrderTooltipManager : IOrderTooltipManager, System.IDisposable
    {
        private readonly ITradingController _tradingController;
        private readonly IOrderGraphics _orderGraphics;

        /// <summary>
        /// While non-null, GetTooltipText returns this provider's text for any working-orders
        /// column, whatever row or cell is passed.
        /// </summary>
        private IOrderTooltipProvider _orderTooltipProvider;

        #region Constructors

        public OrderTooltipManager(ITradingController tradingController, IOrderGraphics orderGraphics)
        {
            _tradingController = QUAREVIAUtils.EnsureArgumentNotNull(tradingController, "tradingController");
            _orderGraphics = QUAREVIAUtils.EnsureArgumentNotNull(orderGraphics, "orderGraphics");
        }
        #endregion

        #region IOrderTooltipManager Implementation

        public string GetTooltipText(IPortfolioMonitorColumn column, IPortfolioMonitorRow row, IPortfolioMonitorCell cell)
        {
            try
            {
                // Columns outside the working-orders filter get empty text and leave the cache
                // untouched.
                if (column.Match(ColumnTypeFilter.WorkingOrdersColumnFilter) == false)
                    return string.Empty;

                if (this._orderTooltipProvider == null)
                {
                    var workingOrderTradingCell = cell as IWorkingOrderTradingCell;
                    // A provider is built only for a working-order trading cell whose orders are
                    // all output-price orders.
                    if ((workingOrderTradingCell == null) || (workingOrderTradingCell.HasOnlyOutputPriceOrders == false))
                        return string.Empty;

                    // The column is cast to a trading column once it has passed the working-orders
                    // filter. Orders are looked up by trading entity, symbol and row distance.
                    var orderStates = _tradingController.GetOrderStates(
                        ((PortfolioMonitorTradingColumn)column).TradingEntityId, row.SymbolId, row.GetDistance());
                    // Zero or several matching orders give no tooltip; for example, two orders at
                    // the same distance return empty text.
                    if (orderStates.Count != 1)
                        return string.Empty;
                    
                    _orderTooltipProvider = _orderGraphics.CreateTooltipProvider(orderStates[0]);
                }

                return _orderTooltipProvider.GetTooltipText();
            }
            catch (System.NullReferenceException e)
            {
                Log.Error(e, "[OrderTooltipManager.GetTooltipText] Exception occured.");
                return string.Empty;
            }
        }

        /// <summary>
        /// Disposes and clears the cached provider, so the next GetTooltipText builds a new one.
        /// </summary>
        public void Reset()
        {
            if (_orderTooltipProvider == null)
                return;

            this._orderTooltipProvider.Dispose();
            this._orderTooltipProvider = null;
        }
        #endregion

        #region IDisposable Implementation

        public void Dispose()
        {
            this.Reset();
        }
        #endregion
    }
}
