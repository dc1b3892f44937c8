/*
 * Reports a fixed, connected trading state for the preview. The constructor sets every get-only
 * property once: connection established and possible, enablement received, account status
 * Connected and one sample account, and no member changes them afterwards. Connect, SetAccountId,
 * Serialize, Deserialize and Release have empty bodies and nothing here raises the three events,
 * so consumers see the same answers for the object's whole life.
 */
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using System;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview
{
    /// <summary>
    /// Immutable after construction, so an instance can be handed to a SpreadMatrixControl without
    /// further setup; SpreadMatrixPreview passes a new one to its control.
    /// </summary>
    public sealed class MockTradingStateProvider : ITradingStateProvider
    {
        /// <summary>
        /// The properties are get-only auto-properties, so they can be assigned only here; any new
        /// flag or status has to be set in this constructor.
        /// </summary>
        public MockTradingStateProvider()
        {
            // The connection and enablement flags all start true, and since no member resets them
            // they stay true.
            IsConnectionEstablished = true;
            CanEstablishConnection = true;
            IsEnablementReceived = true;
            // The account status agrees with the connection flags above, so both views of the
            // connection report the same state.
            AccountConnectionStatus = Service.OrdPosTrkAdapterContract.AccountConnectionStatus.Connected;
            // The account has id 1 and fixed strings; SetAccountId ignores its argument, so this
            // account stays current for the object's lifetime.
            AccountData = new Service.OrdPosTrkAdapterContract.AccountData(new AccountId(1), "acc", "fcm", "acc_fcm", "fcm_name", false);

        }

        /// <summary>
        ///     See <see cref="ITradingStateProvider.IsConnectionEstablished">
        ///         ITradingStateProvider.IsConnectionEstablished</see>.
        /// </summary>
        public bool IsConnectionEstablished { get; }

        /// <summary>
        ///     See <see cref="ITradingStateProvider.ConnectionStatusChanged">
        ///         ITradingStateProvider.ConnectionStatusChanged</see>.
        /// </summary>
#pragma warning disable 67
        public event EventHandler<DataEventArgs<Service.OrdPosTrkAdapterContract.AccountConnectionStatus>> ConnectionStatusChanged;
#pragma warning restore 67

        /// <summary>
        ///     See <see cref="ITradingStateProvider.CanEstablishConnection">
        ///         ITradingStateProvider.CanEstablishConnection</see>.
        /// </summary>
        public bool CanEstablishConnection { get; }

        /// <summary>
        ///     See <see cref="ITradingStateProvider.IsEnablementReceived">
        ///         ITradingStateProvider.IsEnablementReceived</see>.
        /// </summary>
        public bool IsEnablementReceived { get; }

        /// <summary>
        ///     See <see cref="ITradingStateProvider.EnablementChanged">
        ///         ITradingStateProvider.EnablementChanged</see>.
        /// </summary>
#pragma warning disable 67
        public event EventHandler<DataEventArgs<bool>> EnablementChanged;
#pragma warning restore 67

        /// <summary>
        ///     See <see cref="ITradingStateProvider.AccountConnectionStatus">
        ///         ITradingStateProvider.AccountConnectionStatus</see>.
        /// </summary>
        public Service.OrdPosTrkAdapterContract.AccountConnectionStatus AccountConnectionStatus { get; }

        /// <summary>
        ///     See <see cref="ITradingStateProvider.AccountData">ITradingStateProvider.AccountData</see>.
        /// </summary>
        public Service.OrdPosTrkAdapterContract.AccountData AccountData { get; }

        /// <summary>
        ///     See <see cref="ITradingStateProvider.AccountChanged">
        ///         ITradingStateProvider.AccountChanged</see>.
        /// </summary>
#pragma warning disable 67
        public event EventHandler<DataEventArgs<Service.OrdPosTrkAdapterContract.AccountData>> AccountChanged;
#pragma warning restore 67

        /// <summary>
        ///     See <see cref="ITradingStateProvider.Connect()">ITradingStateProvider.Connect()</see>.
        /// </summary>
        public void Connect()
        {
        }

        /// <summary>
        ///     See <see cref="IArchiveSerializable.Deserialize(IBitReader)">
        ///         IArchiveSerializable.Deserialize(IBitReader)</see>.
        /// </summary>
        public void Deserialize(IBitReader archive)
        {
        }

        /// <summary>
        ///     See <see cref="IReleasable.Release">IReleasable.Release</see>.
        /// </summary>
        public void Release()
        {
        }

        /// <summary>
        ///     See <see cref="IArchiveSerializable.Serialize(IBitWriter)">
        ///         IArchiveSerializable.Serialize(IBitWriter)</see>.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
        }

        /// <summary>
        ///     See <see cref="ITradingStateProvider.SetAccountId(AccountId)">
        ///         ITradingStateProvider.SetAccountId</see>.
        /// </summary>
        public void SetAccountId(AccountId accountId)
        {
        }
    }
}
