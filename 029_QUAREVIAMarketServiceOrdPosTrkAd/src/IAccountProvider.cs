/*
 * Gives account lookup by id, each account's connection status and connect requests, plus a
 * data-validity flag and two change events.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IAccountProvider
    {
        AccountData GetAccount(AccountId accountId);
        AccountConnectionStatus GetAccountConnectionStatus(AccountId accountId);
        IEnumerable<AccountId> GetAccounts();
        void ConnectAccount(AccountId accountId);

        bool IsDataValid { get; }

        event EventHandler<EventArgs> AccountsUpdated;

        /// <summary>
        /// The event argument is typed on AccountId, while AccountsUpdated carries plain EventArgs
        /// that name no account.
        /// </summary>
        event EventHandler<DataEventArgs<AccountId>> AccountConnectionStatusChanged;
    }
}
