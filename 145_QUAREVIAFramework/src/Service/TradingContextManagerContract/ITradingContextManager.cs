using System;

namespace QUAREVIA.Framework.Service.TradingContextManagerContract
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// The trading account shared by the windows of one trading context: a window that selects an
    /// account sets it, and the others follow through <see cref="AccountChanged"/>.
    /// </summary>
    public interface ITradingContextManager
    {
        /// <summary>
        /// Raised with the gateway account id when the context's account changes.
        /// </summary>
        event EventHandler<DataEventArgs<int>> AccountChanged;

        /// <summary>
        /// Makes the account the context's account.
        /// </summary>
        void SetAccount(int gatewayAccountId);
    }
}
