using System;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider
{
    /// <summary>
    /// The trading state provider.
    /// </summary>
    public interface ITradingStateProvider : IArchiveSerializable, IReleasable
    {
        /// <summary>
        /// Raised when trading state (account connection status) is changed.
        /// </summary>
        event EventHandler<DataEventArgs<AccountConnectionStatus>> ConnectionStatusChanged;

        /// <summary>
        /// Raised when trading state (account enablement) is changed.
        /// </summary>
        event EventHandler<DataEventArgs<bool>> EnablementChanged;

        /// <summary>
        /// Raised when account data received.
        /// </summary>
        event EventHandler<DataEventArgs<AccountData>> AccountChanged;

        /// <summary>
        /// Indicates whether account connection is established.
        /// </summary>
        bool IsConnectionEstablished { get; }

        /// <summary>
        /// Indicates whether it is possible to establish account connection.
        /// </summary>
        bool CanEstablishConnection { get; }

        /// <summary>
        /// Indicates whether account enablement is received.
        /// </summary>
        bool IsEnablementReceived { get; }

        /// <summary>
        /// Gets the account connection status.
        /// </summary>
        AccountConnectionStatus AccountConnectionStatus { get; }

        /// <summary>
        /// Gets the account data.
        /// </summary>
        AccountData AccountData { get; }

        /// <summary>
        /// Initiates connection to trading account.
        /// </summary>
        void Connect();

        /// <summary>
        /// Set <see cref="AccountId"/>  instance, connect to TA if it doesn't connect.
        /// </summary>
        /// <param name="accountId">The account id.</param>
        void SetAccountId(AccountId accountId);
    }
}
