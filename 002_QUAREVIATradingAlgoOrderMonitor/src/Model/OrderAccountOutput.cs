/*
 * Shows the order's account in two forms. The raw value is the gateway account id, looked up
 * through the account manager from the order's AccountId. The displayed text joins the FCM account
 * id and the account name.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderAccountOutput : OrderValueOutputBase<int>
    {
        public OrderAccountOutput(ITradingAccountManager tradingAccountManager, IOrderState orderState)
        {
            _tradingAccountManager = tradingAccountManager;
            Update(orderState);
        }

        protected override int GetValue(IOrderState orderState)
            => _tradingAccountManager.GetAccount(orderState.AccountId).AccountId.GatewayAccountId;

        protected override string GetFormattedValue(IOrderState orderState)
        {
            var accountData = _tradingAccountManager.GetAccount(orderState.AccountId);

            // For example, an FCM account id of "A1" and a name of "Main" give the text "A1:Main".
            return accountData.FcmAccountId + ":" + accountData.Name;
        }

        private readonly ITradingAccountManager _tradingAccountManager;
    }
}
