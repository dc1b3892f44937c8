// Stand-in for the native host application (not part of this code and not rebuilt): the trading context
// it hands each trading window (the account the window trades in, shared by the windows of the host).

using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager;
using QUAREVIA.Framework.Service.TradingContextManagerContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's trading context: the gateway account selected for trading; a change is told to
    /// every window holding the context.
    /// </summary>
    public sealed class HostTradingContextManager : ITradingContextManagerAx, ITradingContextManager
    {
        /// <summary>Starts with <paramref name="gatewayAccountId"/> selected.</summary>
        public HostTradingContextManager(int gatewayAccountId)
        {
            AccountId = gatewayAccountId;
        }

        /// <inheritdoc />
        public event EventHandler<DataEventArgs<int>> AccountChanged;

        /// <summary>The selected gateway account.</summary>
        public int AccountId { get; private set; }

        /// <inheritdoc />
        public void SetAccount(int gatewayAccountId)
        {
            if (AccountId == gatewayAccountId)
            {
                return;
            }

            AccountId = gatewayAccountId;
            Log.Info("[HostTradingContextManager.SetAccount] Account {0} selected.", gatewayAccountId);
            EventsHelper.SafeInvoke(AccountChanged, this, new DataEventArgs<int>(gatewayAccountId));
        }
    }
}
