/*
 * Exposes the trading account chosen on the COM side as an AccountId and raises AccountChanged
 * when it changes. The object subscribes itself as a consumer to the COM provider, reads the
 * initial account at construction, and receives later account ids through OnAccountUpdate.
 * SetProvider switches to another COM provider, moving the subscription and pushing that
 * provider's current account through the same update path. After Dispose, updates are ignored and
 * GetAccount returns the empty account id.
 */
using System;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

using COMISpreadMatrixTradingAccount = SpreadMatrixLib.ISpreadMatrixTradingAccountConsumer;
using COMITradingAccount = SpreadMatrixLib.ISpreadMatrixTradingAccountProvider;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    internal sealed class TradingAccountProvider : ITradingAccountProvider, COMISpreadMatrixTradingAccount, IDisposable
    {
        private COMITradingAccount _provider;
        /// <summary>
        /// Last account seen. Each update is compared with it so that the event fires only on a
        /// real change.
        /// </summary>
        private AccountId _accountId;

        private bool _disposed;

        public TradingAccountProvider(COMITradingAccount provider)
        {
            ICProvidersUtils.InitializeComReference(ref _provider, provider);
            provider.Subscribe(this);
            _accountId = new AccountId(provider.GetAccount());
            _disposed = false;
        }

        public void SetProvider(COMITradingAccount provider)
        {
            Log.Info("[TradingAccountProvider.SetProvider] ISpreadMatrixTradingAccountProvider.SetProvider Start.");

            // The old provider is unsubscribed before its reference is replaced.
            ICProvidersUtils.UnsubscribeConsumer(_provider, this);
            ICProvidersUtils.InitializeComReference(ref _provider, provider);
            provider.Subscribe(this);

            // Uses the normal update path, so AccountChanged fires only if the new provider
            // reports a different account.
            OnAccountUpdate(provider.GetAccount());

            Log.Debug("[TradingAccountProvider.SetProvider] ISpreadMatrixTradingAccountProvider.SetProvider Finish.");
        }

        public void OnAccountUpdate(int gatewayAccountId)
        {
            Log.Info("[TradingAccountProvider.OnAccountUpdate] ISpreadMatrixTradingAccountProvider.OnAccountUpdate Start. " +
                "AccountId {0}.", gatewayAccountId);

            if (_disposed)
            {
                return;
            }

            var newAccountId = new AccountId(gatewayAccountId);

            // Example: with current account 42, an update of 42 returns without raising, while an
            // update of 57 stores 57 and raises the event once.
            if (_accountId.Equals(newAccountId))
            {
                return;
            }

            _accountId = newAccountId;

            // Raised after the field is assigned, so a handler that calls GetAccount sees the new
            // value.
            EventsHelper.SafeInvoke(AccountChanged, this, new DataEventArgs<AccountId>(_accountId));

            Log.Debug("[TradingAccountProvider.OnAccountUpdate] ISpreadMatrixTradingAccountProvider.OnAccountUpdate Finish.");
        }

        public AccountId GetAccount()
        {
            if (_disposed)
            {
                Log.Error("[TradingAccountProvider.GetAccount] Instance is disposed.");
                return AccountData.Empty.AccountId;
            }


            return _accountId;
        }

        public event DataEventHandler<AccountId> AccountChanged;

        public void Dispose()
        {
            ICProvidersUtils.UnsubscribeConsumer(_provider, this);
            ICProvidersUtils.ReleaseCOMObject(ref _provider);
            // Once the flag is set, OnAccountUpdate returns early and GetAccount returns the empty
            // account id.
            _disposed = true;
        }
    }
}
