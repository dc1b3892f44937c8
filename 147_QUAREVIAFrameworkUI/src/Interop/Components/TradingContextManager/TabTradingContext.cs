using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager;
using QUAREVIA.Framework.Service.TradingContextManagerContract;

namespace QUAREVIA.Framework.Interop.Components.TradingContextManager
{
    /// <summary>
    /// The trading context one tab of a tabbed window trades in; its
    /// <see cref="TabbedTradingContextManagerController{TTab}"/> joins it to the host's context.
    /// </summary>
    internal sealed class TabTradingContext : ITradingContextManagerAx, ITradingContextManager
    {
        private readonly Action<TabTradingContext, int> _accountSet;

        public TabTradingContext(Action<TabTradingContext, int> accountSet)
        {
            _accountSet = accountSet;
        }

        /// <inheritdoc />
        public event EventHandler<DataEventArgs<int>> AccountChanged;

        /// <summary>
        /// Gateway id of the tab's account; 0 for none.
        /// </summary>
        public int GatewayAccountId { get; private set; }

        /// <summary>
        /// The tab sets its account; the controller passes it on.
        /// </summary>
        public void SetAccount(int gatewayAccountId)
        {
            if (ApplyAccount(gatewayAccountId))
            {
                _accountSet(this, gatewayAccountId);
            }
        }

        /// <summary>
        /// Takes an account set elsewhere and tells the tab; returns whether it changed.
        /// </summary>
        public bool ApplyAccount(int gatewayAccountId)
        {
            if (GatewayAccountId == gatewayAccountId)
            {
                return false;
            }

            GatewayAccountId = gatewayAccountId;
            EventsHelper.InvokeEventHandler(AccountChanged, this, new DataEventArgs<int>(gatewayAccountId));
            return true;
        }
    }
}
