/*
 * Tracks one trading context's view of the gateway: logon state, the selected account and its
 * connection status, and whether instrument enablement has arrived. It raises an event when the
 * connection flag, the enablement flag or the account changes. Create builds an instance and
 * subscribes it to the gateway connection observer, the account provider, the account manager and
 * the enablement observer, and Release undoes this. Each callback recomputes a derived flag and
 * notifies only on a change. The last used gateway account id is persisted through Serialize and
 * Deserialize.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using ConnectionState = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.ConnectionState;
using DataAccountId = QUAREVIA.Market.Domain.Data.AccountId;
using ITradingContextManager = QUAREVIA.Framework.Service.TradingContextManagerContract.ITradingContextManager;

namespace QUAREVIA.Market.Service.TradingComponents.TradingStateProvider
{
    internal sealed class TradingStateProvider
        : ITradingStateProvider
        , IArchiveSerializable
        , IReleasable
    {
        #region Public Events

        public event EventHandler<DataEventArgs<AccountConnectionStatus>> ConnectionStatusChanged;

        public event EventHandler<DataEventArgs<bool>> EnablementChanged;

        public event EventHandler<DataEventArgs<AccountData>> AccountChanged;

        #endregion

        #region Public Properties

        public bool IsConnectionEstablished
        {
            get;
            private set;
        }

        /// <summary>
        /// True while the gateway is not logged on, or when it is logged on but the current
        /// account's status is Failed; these are the two cases Connect acts on.
        /// </summary>
        public bool CanEstablishConnection => !_isLoggedOn
            || AccountConnectionStatus == AccountConnectionStatus.Failed;

        public bool IsEnablementReceived
        {
            get;
            private set;
        }

        public AccountConnectionStatus AccountConnectionStatus
        {
            get;
            private set;
        }

        public AccountData AccountData
        {
            get;
            private set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Mirrors CanEstablishConnection but reads the account status fresh from the provider
        /// rather than from the cached property. When logged on and not Failed it does nothing, and
        /// only OrdPosTrkException is caught and logged.
        /// </summary>
        public void Connect()
        {
            try
            {
                if (!_isLoggedOn)
                {
                    _ordPosTrkAdapter.GatewayConnectionProvider.Logon();
                }
                else if (_ordPosTrkAdapter.AccountProvider.GetAccountConnectionStatus(AccountData.AccountId) == AccountConnectionStatus.Failed)
                {
                    _ordPosTrkAdapter.AccountProvider.ConnectAccount(AccountData.AccountId);
                }
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[TradingStateProvider.Connect] Failed.");
            }
        }

        /// <summary>
        /// Unlike Deserialize, this path raises AccountChanged when the resolved account differs
        /// from the previous one. The requested id may be replaced by the default account.
        /// </summary>
        public void SetAccountId(DataAccountId accountId)
        {
            setAccountAndNotify(accountId);
        }

        #region IArchiveSerializable Implementation

        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[TradingStateProvider.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
            QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));
            // Layout is one version byte, then the last used gateway account id as a 32-bit
            // integer; Deserialize reads them in the same order.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
            Log.Debug("[TradingStateProvider.Serialize] Finished.");
        }

        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));
            var version = archive.ReadByte();
            Log.Info("[TradingStateProvider.Deserialize] Started. Version: {0}.", version);
            // Only version 0 is read; any other byte goes to QUAREVIAUtils.Verify with a failing
            // condition.
            if (version == SERIALIZATION_VERSION)
                deserializeVersion0(archive);
            else
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
            // Resolves the restored id without raising AccountChanged, but still updates the
            // trading context manager and the cached connection status.
            setAccount(_lastUsedAccountId);
            Log.Info("[TradingStateProvider.Deserialize] Finished.");
        }

        #endregion

        #region IReleasable Interface

        public void Release()
        {
            unsubscribe();
        }

        #endregion

        #endregion

        #region Public Static Methods

        public static ITradingStateProvider Create(IOrdPosTrkAdapter ordPosTrkAdapter, ITradingAccountManager tradingAccountManager,
            ITradingContextManager tradingContextManager)
        {
            TradingStateProvider tradingStateProvider =
                new TradingStateProvider(ordPosTrkAdapter, tradingAccountManager, tradingContextManager);
            // Subscription runs after construction. An OrdPosTrkException during it is logged and
            // rolled back, so the returned provider may end up unsubscribed.
            tradingStateProvider.subscribe();
            return tradingStateProvider;
        }

        #endregion

        #region Private Constructors

        private TradingStateProvider(IOrdPosTrkAdapter ordPosTrkAdapter, ITradingAccountManager tradingAccountManager,
            ITradingContextManager tradingContextManager)
        {
            _ordPosTrkAdapter = ordPosTrkAdapter;
            _tradingAccountManager = tradingAccountManager;
            _tradingContextManager = tradingContextManager.EnsureArgumentNotNull("tradingContextManager");
            // Starting values until subscribe seeds real data: not logged on, enablement treated
            // as received, status Connected and no account.
            _isLoggedOn = false;
            IsConnectionEstablished = false;
            IsEnablementReceived = true;
            AccountConnectionStatus = AccountConnectionStatus.Connected;
            AccountData = AccountData.Empty;
            _lastUsedAccountId = AccountData.Empty.AccountId;
        }

        #endregion

        #region SubscriptionManagement

        private void subscribe()
        {
            try
            {
                _gatewayConnectionObserver = _ordPosTrkAdapter.GatewayConnectionProvider.Subscribe();
                _gatewayConnectionObserver.StateChanged += onGatewayConnectionObserverStateChanged;
                _gatewayConnectionObserver.LastChanged += onGatewayConnectionObserverLastChanged;
                // Seeding from GetLast makes the logon flag current without waiting for a change
                // event. It must run before the enablement seed below, which reads _isLoggedOn.
                setGatewayLogonStatus(_gatewayConnectionObserver.GetLast().Status);

                _ordPosTrkAdapter.AccountProvider.AccountConnectionStatusChanged += onAccountConnectionStatusChanged;
                _tradingAccountManager.AccountsUpdated += onTradingAccountManagerAccountsUpdated;

                _instrumentEnablementObserver =
                    _ordPosTrkAdapter.InstrumentEnablementProvider.SubscribeOnInstrumentEnablementNotifications();
                _instrumentEnablementObserver.StateChanged += onEnablementObserverStateChanged;
                _instrumentEnablementObserver.LastChanged += onEnablementObserverLastChanged;
                setEnablementNotifications(_instrumentEnablementObserver.GetLast());
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[TradingStateProvider.subscribe] Subscription failed.");
                // Rolls back whatever was attached before the failure; unsubscribe skips observers
                // that were never created.
                unsubscribe();
            }
        }

        private void unsubscribe()
        {
            // The null checks let this run after a partial subscribe. Each observer is released
            // only after its handlers are detached.
            if (_gatewayConnectionObserver != null)
            {
                _gatewayConnectionObserver.StateChanged -= onGatewayConnectionObserverStateChanged;
                _gatewayConnectionObserver.LastChanged -= onGatewayConnectionObserverLastChanged;
                _gatewayConnectionObserver.Release();
                _gatewayConnectionObserver = null;
            }
            _ordPosTrkAdapter.AccountProvider.AccountConnectionStatusChanged -= onAccountConnectionStatusChanged;
            _tradingAccountManager.AccountsUpdated -= onTradingAccountManagerAccountsUpdated;
            if (_instrumentEnablementObserver != null)
            {
                _instrumentEnablementObserver.StateChanged -= onEnablementObserverStateChanged;
                _instrumentEnablementObserver.LastChanged -= onEnablementObserverLastChanged;
                _instrumentEnablementObserver.Release();
                _instrumentEnablementObserver = null;
            }
        }

        #endregion

        #region Serialization Methods

        private void serializeRecentVersion(IBitWriter archive)
        {
            archive.WriteInt32(_lastUsedAccountId.GatewayAccountId);
        }

        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310: Field names should not contain underscore.", Justification = "Version dependent.")] // ReSharper disable once InconsistentNaming
        private void deserializeVersion0(IBitReader archive)
            => _lastUsedAccountId = new DataAccountId(archive.ReadInt32());

        #endregion

        #region GatewayConnectionManager

        private void onGatewayConnectionObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            Log.Info($"[TradingStateProvider.onGatewayConnectionObserverStateChanged] New state: {e.Data}.");
            setGatewayLogonStatus(_gatewayConnectionObserver.GetLast().Status);
        }

        private void onGatewayConnectionObserverLastChanged(object sender, DataEventArgs<ConnectionState> e)
        {
            Log.Info($"[TradingStateProvider.onGatewayConnectionObserverLastChanged] New last: {e.Data}.");
            setGatewayLogonStatus(e.Data.Status);
        }

        private void setGatewayLogonStatus(ConnectionStatus connectionStatus)
        {
            var isLoggedOn = false;
            // An inactive observer counts as logged off whatever its last status says; an active
            // one must have a status containing LogonComplete.
            if (_gatewayConnectionObserver.GetState().Status == ObserverStatus.Active)
                isLoggedOn = connectionStatus.Contains(ConnectionStatus.LogonComplete);
            // Only a change of the logon flag recomputes connection status, so repeated identical
            // notifications have no effect.
            if (_isLoggedOn != isLoggedOn)
            {
                _isLoggedOn = isLoggedOn;
                setTradingConnectionStatusAndNotify();
            }
        }
        #endregion

        #region AccountProvider

        private void onAccountConnectionStatusChanged(object sender, DataEventArgs<DataAccountId> e)
        {
            // Status changes of accounts other than the current one are ignored.
            if (!AccountData.AccountId.Equals(e.Data))
                return;
            setTradingConnectionStatusAndNotify();
        }

        private void setTradingConnectionStatusAndNotify()
        {
            var isConnectionEstablished = IsConnectionEstablished;
            setTradingConnectionStatus();
            // Notifies only when IsConnectionEstablished flips. For example, Connected to
            // DisconnectedDueToLogoff keeps it true and raises nothing, while Connected to Failed
            // turns it false and raises the event carrying Failed.
            if (IsConnectionEstablished != isConnectionEstablished)
                ConnectionStatusChanged.SafeInvoke(this, new DataEventArgs<AccountConnectionStatus>(AccountConnectionStatus));
        }

        private void setTradingConnectionStatus()
        {
            AccountConnectionStatus = _ordPosTrkAdapter.AccountProvider.GetAccountConnectionStatus(AccountData.AccountId);
            // DisconnectedDueToLogoff still counts as connected, so with the gateway logged on it
            // yields IsConnectionEstablished true.
            var isAccountConnected = AccountConnectionStatus == AccountConnectionStatus.Connected
                || AccountConnectionStatus == AccountConnectionStatus.DisconnectedDueToLogoff;
            IsConnectionEstablished = _isLoggedOn && isAccountConnected;
            Log.Info($"[TradingStateProvider.setTradingConnectionStatus] New status: {IsConnectionEstablished}.");
        }

        #endregion

        #region TradingAccountManager

        private void onTradingAccountManagerAccountsUpdated(object sender, EventArgs e)
        {
            // Re-resolves the last used id, so an account that was missing when requested is
            // picked up once it appears.
            setAccountAndNotify(_lastUsedAccountId);
        }

        private void setAccountAndNotify(DataAccountId accountId)
        {
            var previousAccountData = AccountData;
            setAccount(accountId);
            // Compared with Equals, so a refresh that yields equal account data raises nothing.
            if (!AccountData.Equals(previousAccountData))
                AccountChanged.SafeInvoke(this, new DataEventArgs<AccountData>(AccountData));
        }

        private void setAccount(DataAccountId accountId)
        {
            try
            {
                var account = _tradingAccountManager.GetAccount(accountId);
                // Falls back to the manager's default account when the requested id resolves to
                // empty.
                if (account.Equals(AccountData.Empty))
                    account = _tradingAccountManager.GetDefaultAccount();
                // If even the default is empty, the requested id is kept so a later accounts
                // update can retry it. Otherwise the resolved id is stored: request 7 missing with
                // default 3 stores 3.
                _lastUsedAccountId = account.Equals(AccountData.Empty) ? accountId : account.AccountId;
                AccountData = account;
                // The context manager gets the resolved account's gateway id, which is the empty
                // account's id when nothing resolved.
                _tradingContextManager.SetAccount(account.AccountId.GatewayAccountId);
                // Refreshes the cached connection status for the new account without raising
                // ConnectionStatusChanged.
                setTradingConnectionStatus();
                Log.Info("[TradingStateProvider.setAccount] Account Id: {0}.", AccountData.AccountId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[TradingStateProvider.setAccount] Method failed.");
                // On a provider failure, both the current account and the remembered id fall back
                // to the empty account's values.
                AccountData = AccountData.Empty;
                _lastUsedAccountId = AccountData.Empty.AccountId;
            }
        }

        #endregion

        #region InstrumentEnablementProvider

        private void onEnablementObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            Log.Info($"[TradingStateProvider.onEnablementObserverStateChanged] New state: {e.Data}.");
            setEnablementNotifications(_instrumentEnablementObserver.GetLast());
        }

        private void onEnablementObserverLastChanged(object sender, DataEventArgs<InstrumentEnablementNotifications> e)
        {
            Log.Info($"[TradingStateProvider.onEnablementObserverLastChanged] New last: {e.Data}.");
            setEnablementNotifications(e.Data);
        }

        private void setEnablementNotifications(InstrumentEnablementNotifications instrumentEnablementNotifications)
        {
            var isEnablementReceived = true;
            // Enablement is judged only when the observer is active and the gateway is logged on.
            // Otherwise it reads as received, so being logged off never reports missing
            // enablement.
            if (_instrumentEnablementObserver.GetState().Status == ObserverStatus.Active && _isLoggedOn)
            {
                isEnablementReceived = instrumentEnablementNotifications == InstrumentEnablementNotifications.Received;
            }
            // EnablementChanged fires only when the flag flips.
            if (IsEnablementReceived != isEnablementReceived)
            {
                IsEnablementReceived = isEnablementReceived;
                EnablementChanged.SafeInvoke(this, new DataEventArgs<bool>(IsEnablementReceived));
            }
        }

        #endregion

        #region PrivateConstants

        /// <summary>
        /// Written as the first byte of each archive, and the only version Deserialize accepts.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        #endregion

        #region Private Fields

        private readonly IOrdPosTrkAdapter _ordPosTrkAdapter;
        private readonly ITradingAccountManager _tradingAccountManager;
        private readonly ITradingContextManager _tradingContextManager;
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<ConnectionState> _gatewayConnectionObserver;
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<InstrumentEnablementNotifications> _instrumentEnablementObserver;
        /// <summary>
        /// Mirrors the gateway observer's logon state; it gates both IsConnectionEstablished and
        /// the enablement check.
        /// </summary>
        private bool _isLoggedOn;
        /// <summary>
        /// Account id persisted by Serialize and re-resolved on each accounts update. It may name
        /// an account that currently resolves to empty.
        /// </summary>
        private DataAccountId _lastUsedAccountId;

        #endregion
    }
}
