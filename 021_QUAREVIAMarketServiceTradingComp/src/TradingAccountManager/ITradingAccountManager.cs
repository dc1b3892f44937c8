/*
 * Looks up trading accounts by id, returns the default account or all accounts, and raises
 * AccountsUpdated when the accounts are updated.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager
{
    public interface ITradingAccountManager
    {
        AccountData GetAccount(AccountId accountId);
        AccountData GetDefaultAccount();
        IEnumerable<AccountData> GetAllAccounts();

        event EventHandler AccountsUpdated;
    }
}
