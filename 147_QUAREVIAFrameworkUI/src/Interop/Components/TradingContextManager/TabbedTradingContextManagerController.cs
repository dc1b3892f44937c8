using System;
using System.Collections.Generic;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager;
using QUAREVIA.Framework.Service.TradingContextManagerContract;

namespace QUAREVIA.Framework.Interop.Components.TradingContextManager
{
    /// <summary>
    /// Joins the tabs of a tabbed trading window to the host's trading context. Each tab gets a
    /// trading context of its own. When each tab may have its own account, only the tab in front
    /// follows the host's account and hands its account to the host when it comes to the front;
    /// otherwise all tabs share one account with the host.
    /// </summary>
    /// <typeparam name="TTab">Window of a tab.</typeparam>
    public sealed class TabbedTradingContextManagerController<TTab>
        where TTab : class, ITradingWindowAx
    {
        private readonly ITradingContextManager _tradingContextManager;
        private readonly Dictionary<TTab, TabTradingContext> _contexts = new Dictionary<TTab, TabTradingContext>();
        private TTab _activeTab;
        private bool _areDifferentAccountsAllowed;
        private bool _isInitialized;

        /// <summary>
        /// Creates the controller for the host's trading context.
        /// </summary>
        public TabbedTradingContextManagerController(ITradingContextManager tradingContextManager)
        {
            _tradingContextManager = QUAREVIAUtils.EnsureArgumentNotNull(tradingContextManager, "tradingContextManager");
        }

        /// <summary>
        /// Starts following the host's account, with <paramref name="activeTab"/> in front.
        /// </summary>
        public void Initialize(TTab activeTab, bool areDifferentAccountsAllowed)
        {
            _activeTab = activeTab;
            _areDifferentAccountsAllowed = areDifferentAccountsAllowed;
            if (!_isInitialized)
            {
                _tradingContextManager.AccountChanged += onHostAccountChanged;
                _isInitialized = true;
            }
        }

        /// <summary>
        /// Switches between an account per tab and one account for all tabs.
        /// </summary>
        public void SetTabNotificationMode(bool areDifferentAccountsAllowed)
        {
            _areDifferentAccountsAllowed = areDifferentAccountsAllowed;
        }

        /// <summary>
        /// Hands a new tab its trading context.
        /// </summary>
        public void AddTab(TTab tab)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(tab, "tab");
            var context = new TabTradingContext(onTabAccountSet);
            _contexts[tab] = context;
            tab.SetTradingContextManager(context);
        }

        /// <summary>
        /// Forgets a closed tab.
        /// </summary>
        public void RemoveTab(TTab tab)
        {
            _contexts.Remove(tab);
            if (_activeTab == tab)
            {
                _activeTab = null;
            }
        }

        /// <summary>
        /// Another tab came to the front; with an account per tab its account goes to the host.
        /// </summary>
        public void UpdateActiveTab(TTab tab)
        {
            _activeTab = tab;
            TabTradingContext context;
            if (_isInitialized && _areDifferentAccountsAllowed && tab != null && _contexts.TryGetValue(tab, out context) && context.GatewayAccountId != 0)
            {
                _tradingContextManager.SetAccount(context.GatewayAccountId);
            }
        }

        private void onTabAccountSet(TabTradingContext context, int gatewayAccountId)
        {
            bool isActive = _activeTab != null && _contexts.TryGetValue(_activeTab, out TabTradingContext activeContext) && activeContext == context;
            if (!_areDifferentAccountsAllowed)
            {
                foreach (TabTradingContext other in _contexts.Values.Where(other => other != context).ToArray())
                {
                    other.ApplyAccount(gatewayAccountId);
                }
            }

            if (isActive || !_areDifferentAccountsAllowed)
            {
                _tradingContextManager.SetAccount(gatewayAccountId);
            }
        }

        private void onHostAccountChanged(object sender, DataEventArgs<int> e)
        {
            IEnumerable<TabTradingContext> contexts = _areDifferentAccountsAllowed
                ? _contexts.Where(pair => pair.Key == _activeTab).Select(pair => pair.Value)
                : _contexts.Values;
            foreach (TabTradingContext context in contexts.ToArray())
            {
                context.ApplyAccount(e.Data);
            }
        }
    }
}
