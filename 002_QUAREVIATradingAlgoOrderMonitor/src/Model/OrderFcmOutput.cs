/*
 * Shows the FCM of the order's account, found through the account manager by AccountId. The raw
 * value is always the FCM id. The displayed text prefers the FCM name.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderFcmOutput : OrderValueOutputBase<string>
    {
        public OrderFcmOutput(ITradingAccountManager tradingAccountManager, IOrderState orderState)
        {
            _tradingAccountManager = tradingAccountManager;
            Update(orderState);
        }

        protected override string GetValue(IOrderState orderState)
            => _tradingAccountManager.GetAccount(orderState.AccountId).FcmId;

        protected override string GetFormattedValue(IOrderState orderState)
        {
            var accountData = _tradingAccountManager.GetAccount(orderState.AccountId);

            // A null or empty name falls back to the id, so an account with FCM id "X" and no name
            // shows "X".
            return string.IsNullOrEmpty(accountData.FcmName) ? accountData.FcmId : accountData.FcmName;
        }

        private readonly ITradingAccountManager _tradingAccountManager;
    }
}
