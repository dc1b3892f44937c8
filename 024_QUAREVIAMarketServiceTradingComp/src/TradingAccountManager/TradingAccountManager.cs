/*
 * Exposes trading accounts by combining an account provider and an enablements provider taken from
 * the order/position tracking adapter. Queries go straight to the providers, and the default
 * account is the first one enabled for the API trading interface. Between Start and Stop it
 * listens to both providers' update events and re-raises them as a single AccountsUpdated event,
 * but only once both sources report complete data.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;

namespace QUAREVIA.Market.Service.TradingComponents.TradingAccountManager
{
    internal sealed class TradingAccountManager
        : ITradingAccountManager
        , IRunnableComponent
    {
        #region Public Constructors

        public TradingAccountManager(IOrdPosTrkAdapter ordPosTrkAdapter, IOrdPosTrkUtility ordPosTrkUtility)
        {
            // The adapter is checked first because the next two lines read its provider
            // properties; each provider and the utility must also be non-null.
            QUAREVIAUtils.VerifyArgumentNotNull(ordPosTrkAdapter, "ordPosTrkAdapter");
            _accountProvider = ordPosTrkAdapter.AccountProvider.EnsureArgumentNotNull("AccountProvider");
            _astiEnablementsProvider = ordPosTrkAdapter.AstiEnablementsProvider.EnsureArgumentNotNull("AstiEnablementsProvider");
            _ordPosTrkUtility = ordPosTrkUtility.EnsureArgumentNotNull("ordPosTrkUtility");
        }
        #endregion

        #region ITradingAccountManager Implementation

        public AccountData GetAccount(AccountId accountId)
        {
            return _accountProvider.GetAccount(accountId);
        }

        public AccountData GetDefaultAccount()
        {
            // Order follows GetAccounts: accounts A, B, C with only B and C enabled for the API
            // yields B. With none enabled, or no accounts at all, AccountData.Empty is returned.
            foreach (var accountId in _accountProvider.GetAccounts())
                if (isAccountEnabled(accountId))
                    return _accountProvider.GetAccount(accountId);
            return AccountData.Empty;
        }

        public IEnumerable <AccountData> GetAllAccounts()
        {
            return _ordPosTrkUtility.GetAllAccounts(_accountProvider, _astiEnablementsProvider);
        }
        #endregion

        #region Public Events

        public event EventHandler AccountsUpdated;

        #endregion

        #region IRunnableComponent Implementation

        public void Start()
        {
            _accountProvider.AccountsUpdated += onAccountProviderAccountsUpdated;
            _astiEnablementsProvider.EnablementsUpdated += onAstiEnablementsProviderEnablementsUpdated;
        }

        /// <summary>
        /// Detaches both handlers and clears both provider references, so the query methods, which
        /// dereference them, only work before Stop.
        /// </summary>
        public void Stop()
        {
            _accountProvider.AccountsUpdated -= onAccountProviderAccountsUpdated;
            _accountProvider = null;
            _astiEnablementsProvider.EnablementsUpdated -= onAstiEnablementsProviderEnablementsUpdated;
            _astiEnablementsProvider = null;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Both sources must be ready: account data valid and enablements complete. An update from
        /// either one alone is not forwarded until the other has caught up.
        /// </summary>
        private bool isDataComplete()
        {
            return _accountProvider.IsDataValid && _astiEnablementsProvider.IsDataComplete;
        }

        private void raiseAccountUpdatedEvent()
        {
            AccountsUpdated.SafeInvoke(this, new EventArgs());
        }

        private void onAccountProviderAccountsUpdated(object sender, EventArgs e)
        {
            var isDataComplete = this.isDataComplete();
            // The conditional inserts "in" only when data is incomplete, so the message reads
            // "complete" or "incomplete".
            Log.Info($"[TradingAccountManager.onAccountProviderAccountsUpdated] Data is {(isDataComplete? string.Empty : "in")}complete.");
            if (isDataComplete)
                raiseAccountUpdatedEvent();
        }

        private void onAstiEnablementsProviderEnablementsUpdated(object sender, EventArgs e)
        {
            var isDataComplete = this.isDataComplete();
            Log.Info($"[TradingAccountManager.onAstiEnablementsProviderEnablementsUpdated] Data is {(isDataComplete ? string.Empty : "in")}complete.");
            if (isDataComplete)
                raiseAccountUpdatedEvent();
        }

        private bool isAccountEnabled(AccountId accountId)
        {
            return _astiEnablementsProvider.IsTradingInterfaceEnabled(TradingInterface.Api, accountId);
        }
        #endregion

        #region Private Fields

        private IAccountProvider _accountProvider;
        private IAstiEnablementsProvider _astiEnablementsProvider;
        private IOrdPosTrkUtility _ordPosTrkUtility;

        #endregion
    }
}
