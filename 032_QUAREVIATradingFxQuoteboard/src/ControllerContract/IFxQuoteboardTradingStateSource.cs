/*
 * Lets a caller ask whether trading is disconnected and whether a given grid row may trade, and
 * get the trading account id and the order-properties menu manager.
 */
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Trading.FxQuoteboard.ControllerContract
{
    public interface IFxQuoteboardTradingStateSource
    {
        bool IsTradingDisconnected();
        bool IsTradingAllowed(int dataSourceRowIndex);
        AccountId TradingAccountId { get; }
        IOrderPropertiesMenuManager OrderPropertiesMenuManager { get; }
    }
}
