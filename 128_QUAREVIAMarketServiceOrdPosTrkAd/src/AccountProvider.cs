/*
 * Keeps an in-memory cache of the accounts reported by the ORILib account provider, keyed by
 * gateway account ID, with each entry pairing the gateway struct with the OP struct. Create
 * fetches the ORILib provider and OM factory from the accessor, subscribes this object as the
 * provider's account consumer and fills the cache with UpdateAccounts before handing the instance
 * out. The query methods read only the cache and are gated by IsDataValid. The consumer callbacks
 * add, remove or update entries and raise AccountsUpdated or AccountConnectionStatusChanged, and
 * Dispose unsubscribes from the provider.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    /// <summary>
    /// Implements both the adapter-facing account contract and ORILib's IAccountConsumer callbacks,
    /// so the same cache answers queries and receives the provider's pushes.
    /// </summary>
    internal sealed class AccountProvider : OrdPosTrkAdapterContract.IAccountProvider, IAccountConsumer, IDisposable
    {
        private readonly IOptProviderAccessor _accessor;
        private readonly IOMFactory _omFactory;
        /// <summary>
        /// Null until setProvider runs, after Dispose, and after a failed subscription; queries
        /// check it, and UpdateAccounts returns early while it is null.
        /// </summary>
        private ORILib.IAccountProvider _provider;
        /// <summary>
        /// Accounts with a positive MasterID or an invalid gateway ID never enter this cache. No
        /// lock guards it in this class.
        /// </summary>
        private readonly Dictionary<AccountId, TypedPair<GWAccountStruct, OPAccountStruct>> _accountsCache =
            new Dictionary<AccountId, TypedPair<GWAccountStruct, OPAccountStruct>>();

        /// <summary>
        /// Private so that instances come only from Create, which subscribes and loads the cache
        /// before returning.
        /// </summary>
        private AccountProvider(IOptProviderAccessor accessor, IOMFactory omFactory)
        {
            _accessor = accessor.EnsureArgumentNotNull("accessor");
            _omFactory = omFactory.EnsureArgumentNotNull("omFactory");
        }

        public static AccountProvider Create(IOptProviderAccessor accessor)
        {
            try
            {
                accessor.VerifyArgumentNotNull("accessor");
                var accountProvider = accessor.GetProvider<ORILib.IAccountProvider>();
                var omFactory = accessor.GetProvider<IOMFactory>();

                return initialize(new AccountProvider(accessor, omFactory), accountProvider);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[AccountProvider] Failed to create an instance of account provider.");
                // Every failure, including a null accessor, leaves Create as an OrdPosTrkException
                // that carries the cause as its inner exception.
                throw new OrdPosTrkException(
                    "[AccountProvider] Error happened during an account provider instance creating.", ex);
            }
        }

        public void Dispose()
        {
            try
            {
                // Passing null unsubscribes from the current provider and leaves _provider null,
                // so later queries fail their not-null check; errors here are logged instead of
                // thrown.
                setProvider(null);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[AccountProvider] Dispose failed.");
            }
        }

        public AccountData GetAccount(AccountId accountId)
        {
            accountId.VerifyArgumentNotNull("accountId.");
            _provider.VerifyNotNull("Account provider is null.");

            // The order of checks matters: an invalid ID returns AccountData.Empty even when the
            // cache is marked invalid, while a valid ID against invalid data throws.
            if (!accountId.IsValid())
                return AccountData.Empty;

            if (!IsDataValid)
                throw OrdPosTrkUtil.CreateException("[AccountProvider.GetAccount] Provider contains invalid data.");

            // A valid ID that is not in the cache is not an error here: a warning is logged and
            // Empty returned, whereas GetOpAccountId and GetOmAccount throw.
            if (!_accountsCache.TryGetValue(accountId, out var accountInfo))
            {
                Log.Warn("[AccountProvider.GetAccount] There is no account in a cache with a requested gateway account ID ({0}).",
                            accountId);
                return AccountData.Empty;
            }

            return convert(accountInfo);
        }

        public AccountConnectionStatus GetAccountConnectionStatus(AccountId accountId)
        {
            accountId.VerifyArgumentNotNull("accountId.");
            _provider.VerifyNotNull("Account provider is null.");

            if (!accountId.IsValid())
                return default(AccountConnectionStatus);

            if (!IsDataValid)
                throw OrdPosTrkUtil.CreateException(
                    "[AccountProvider.GetAccountConnectionStatus] Provider contains invalid data.");

            if (!_accountsCache.TryGetValue(accountId, out var accountInfo))
            {
                Log.Warn("[AccountProvider.GetAccountConnectionStatus] There is no account in a cache with a requested gateway account ID ({0}).",
                    accountId);
                return default(AccountConnectionStatus);
            }

            // The connection status is read from the gateway struct and mapped to the adapter enum
            // by OrdPosTrkUtil.Convert.
            return OrdPosTrkUtil.Convert(accountInfo.First.ConnectionStatus);
        }

        public IEnumerable<AccountId> GetAccounts()
        {
            // Builds a new list of fresh AccountId values, so callers can enumerate it while
            // callbacks change the cache; unlike the other queries it checks neither IsDataValid
            // nor the provider.
            var accountIds = new List<AccountId>(_accountsCache.Count);
            foreach (var kv in _accountsCache)
                accountIds.Add(new AccountId(kv.Key.GatewayAccountId));

            return accountIds;
        }

        public void ConnectAccount(AccountId accountId)
        {
            try
            {
                if (!accountId.IsValid())
                    return;

                // Connects only an account currently reported as Disconnected. If the data is
                // invalid, GetAccountConnectionStatus throws, and that exception is wrapped below
                // just like provider errors.
                if (GetAccountConnectionStatus(accountId) !=
                    AccountConnectionStatus.Disconnected)
                    return;

                _provider.ConnectAccount(accountId.GatewayAccountId);
            }
            catch (Exception ex)
            {
                throw OrdPosTrkUtil.CreateException(ex, "[AccountProvider.ConnectAccount] Error occured.");
            }
        }

        public bool IsDataValid { get; private set; }
        public event EventHandler<EventArgs> AccountsUpdated;
        public event EventHandler<DataEventArgs<AccountId>> AccountConnectionStatusChanged;

        public void UpdateAccounts(bool isGwAccountsUpdated)
        {
            try
            {
                if (_provider == null)
                    return;

                // The cache is rebuilt from scratch. IsDataValid is set to true before the loop so
                // that addAccountToCache can lower it for an entry with a non-positive OP account
                // ID.
                _accountsCache.Clear();
                IsDataValid = true;

                var accountList = _provider.GetAccountCollection(true);
                var accountCount = accountList.GetCount();

                for (uint i = 0; i < accountCount; ++i)
                {
                    var gwInfo = default(GWAccountStruct);
                    // GetItem fills the gateway struct through ref and returns the OP struct for
                    // the same index.
                    var opInfo = accountList.GetItem(i, ref gwInfo);

                    // A duplicate gateway ID makes Dictionary.Add throw ArgumentException, which
                    // lands in the catch below and marks the whole cache invalid; entries added
                    // before it stay cached.
                    addAccountToCache(opInfo, gwInfo);
                }

                Log.Info("[AccountProvider.UpdateAccounts] Accounts have been updated.");
            }
            catch (Exception ex)
            {
                IsDataValid = false;
                Log.Error(ex, "[AccountProvider.UpdateAccounts] Error happened during an accounts cache filling.");
            }
            finally
            {
                // Runs on success, on failure and also on the early return for a null provider,
                // because a return inside try still executes finally; listeners should check
                // IsDataValid.
                AccountsUpdated.SafeInvoke(this, EventArgs.Empty);
            }
        }

        public void OnAccountAdded(OPAccountStruct i_opAccountStruct, GWAccountStruct i_gwAccountStruct)
        {
            // The asynchronous and synchronous add notifications take the same path.
            onAccountAdded(i_opAccountStruct, i_gwAccountStruct);
        }

        public void OnAccountAddedSync(OPAccountStruct i_opAccountStruct, GWAccountStruct i_gwAccountStruct)
        {
            onAccountAdded(i_opAccountStruct, i_gwAccountStruct);
        }

        public void OnAccountChanged(OPAccountStruct i_opAccountStruct, uint i_updateMask)
        {
        }

        public void OnAccountRemoved(int i_opAccountId, int i_gwAccountId, string i_comment)
        {
            // Only a removal notice with an empty comment removes the account; any other comment
            // leaves the cache untouched.
            if (i_comment.Length != 0)
                return;

            var accountId = new AccountId(i_gwAccountId);
            if (!accountId.IsValid())
                return;

            // Remove returns false for an account that is not cached; that case is logged and
            // raises no event.
            if (!_accountsCache.Remove(accountId))
            {
                Log.Warn("[AccountProvider.OnAccountRemoved] Failed to remove account {0}", i_gwAccountId);
                return;
            }

            AccountsUpdated.SafeInvoke(this, EventArgs.Empty);
        }

        public void OnFavouriteAccountsChanged(ulong sender)
        {
        }

        public void OnAccountConnectionStateChanged(int i_gwAccountId, eOMAccountConnectionStatus i_status)
        {
            var accountId = new AccountId(i_gwAccountId);
            if (!_accountsCache.TryGetValue(accountId, out var accountInfo))
            {
                Log.Warn("[AccountProvider.OnAccountConnectionStateChanged] There is no account in a cache with a requested gateway account ID ({0}).",
                    accountId);
                return;
            }

            // A default enum value on either the cached or the new status is treated as invalid,
            // so such a transition is logged and never reaches listeners.
            if (accountInfo.First.ConnectionStatus == default(eOMAccountConnectionStatus) || i_status == default(eOMAccountConnectionStatus))
            {
                Log.Warn("[AccountProvider.OnAccountConnectionStateChanged] Invalid account connection status with gateway account ID ({0}). Current {1}. New {2}.",
                    accountId, accountInfo.First.ConnectionStatus, i_status);
                return;
            }

            // The event fires only on a real change. The updated gateway struct is stored in a new
            // pair that replaces the cached entry, and the OP struct is kept as it was.
            if (accountInfo.First.ConnectionStatus != i_status)
            {
                var gwInfo = accountInfo.First;
                var opInfo = accountInfo.Second;
                gwInfo.ConnectionStatus = i_status;
                _accountsCache[accountId] = new TypedPair<GWAccountStruct, OPAccountStruct>(gwInfo, opInfo);

                AccountConnectionStatusChanged.SafeInvoke(this, new DataEventArgs<AccountId>(accountId));
            }
        }

        public void UpdateAccountProfiles(AccountProfileArrayStruct accountProfilesArray)
        {
        }

        public void OnAccountCurrencyRatesChanged(int i_nOPAccountID,
                                                  ICurrencyRatesDataCollection i_pCurrencyRatesData)
        {
        }

        public int GetOpAccountId(AccountId accountId)
        {
            accountId.VerifyArgumentNotNull("accountId.");
            _provider.VerifyNotNull("Account provider is null.");

            // Stricter than GetAccount: an invalid ID, invalid data or a missing account each log
            // an error and throw OrdPosTrkException.
            if (!accountId.IsValid())
            {
                var errMessage = string.Format("[AccountProvider.GetOpAccountId] Invalid account ID is passed ({0}).",
                                               accountId);
                Log.Error(errMessage);
                throw new OrdPosTrkException(errMessage);
            }

            if (!IsDataValid)
            {
                Log.Error("[AccountProvider.GetOpAccountId] Provider contains invalid data.");
                throw new OrdPosTrkException("[AccountProvider.GetOpAccountId] Provider contains invalid data.");
            }

            if (!_accountsCache.TryGetValue(accountId, out var accountInfo))
            {
                var errMessage = string.Format(
                    "[AccountProvider.GetOpAccountId] There is no account in a cache with a requested gateway account ID ({0}).",
                    accountId);
                Log.Error(errMessage);
                throw new OrdPosTrkException(errMessage);
            }

            // Any cached entry with a non-positive OP ID clears IsDataValid until the next
            // UpdateAccounts, and invalid data throws above, so the value returned here is
            // positive.
            return accountInfo.Second.AccountID;
        }

        public IOMAccount GetOmAccount(AccountId accountId)
        {
            accountId.VerifyArgumentNotNull("accountId");
            _provider.VerifyNotNull("Account provider is null");

            // There is no IsValid check on the ID here; an invalid ID is never cached, so it
            // misses the lookup below and throws.
            if (!IsDataValid)
            {
                Log.Error("[AccountProvider.GetOmAccount] Provider contains invalid data.");
                throw new OrdPosTrkException("[AccountProvider.GetOmAccount] Provider contains invalid data.");
            }

            try
            {
                if (!_accountsCache.TryGetValue(accountId, out var accountInfo))
                {
                    var errMessage = string.Format(
                        "[AccountProvider.GetOmAccount] There is no account in a cache with a requested gateway account ID ({0}).",
                        accountId);
                    Log.Error(errMessage);
                    throw new OrdPosTrkException(errMessage);
                }

                // Each call builds a new wrapper from the OM factory and copies only the gateway
                // struct into it.
                var omAccount = new OmAccountWrapper(_omFactory);
                return omAccount.CopyFrom(accountInfo.First);
            }
            catch(OrdPosTrkException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[AccountProvider] GetOmAccount failed.");
                throw new OrdPosTrkException("[AccountProvider] Error happened during getting of OM account.", ex);
            }
        }

        public IEnumerable<IOMAccount> GetOmAccounts(IEnumerable<AccountId> accountIds)
        {
            // Throws on the first ID that GetOmAccount rejects, so the caller gets either every
            // requested account or an exception.
            var omAccounts = new List<IOMAccount>(_accountsCache.Count);
            foreach (var id in accountIds)
            {
                var omAccount = GetOmAccount(id);
                omAccounts.Add(omAccount);
            }

            return omAccounts;
        }

        private void setProvider(ORILib.IAccountProvider provider)
        {
            try
            {
                // The old subscription is removed before the field is replaced, and the new
                // provider, if any, gets this object as its IAccountConsumer.
                if (_provider != null)
                    _accessor.Unsubscribe<IAccountConsumer>(this);

                _provider = provider;

                if (_provider != null)
                    _accessor.Subscribe<ORILib.IAccountProvider, IAccountConsumer>(_provider,
                                                                                   this);
            }
            catch (Exception)
            {
                // On any failure the field is cleared before rethrowing, so queries never use a
                // provider whose subscription did not complete.
                _provider = null;
                throw;
            }
        }

        private static AccountProvider initialize(AccountProvider instance, ORILib.IAccountProvider provider)
        {
            try
            {
                instance.setProvider(provider);
                // UpdateAccounts catches its own errors, so a failure caught here normally comes
                // from subscribing; the instance is disposed to unsubscribe before the exception
                // reaches Create.
                instance.UpdateAccounts(true);
                return instance;
            }
            catch (Exception)
            {
                instance.Dispose();
                throw;
            }
        }

        private static AccountData convert(TypedPair<GWAccountStruct, OPAccountStruct> accountInfo)
        {
            // Built only from the gateway struct. A nonzero AllowExtendedSide becomes true: for
            // example, 0 maps to false and 1 or 2 map to true.
            return new AccountData(
                new AccountId(accountInfo.First.AccountID),
                accountInfo.First.Name,
                accountInfo.First.fcmid,
                accountInfo.First.FCMAccountID,
                accountInfo.First.fcmname,
                accountInfo.First.AllowExtendedSide != 0);
        }

        private void onAccountAdded(OPAccountStruct i_opAccountStruct, GWAccountStruct i_gwAccountStruct)
        {
            try
            {
                // AccountsUpdated fires only when the account was actually stored, not when it was
                // filtered out.
                if (addAccountToCache(i_opAccountStruct, i_gwAccountStruct))
                    AccountsUpdated.SafeInvoke(this, EventArgs.Empty);
            }
            catch (ArgumentException ex)
            {
                Log.Warn(ex, "[AccountProvider.onAccountAdded] Failed to add new account {0}", i_gwAccountStruct.AccountID);
            }
        }

        private bool addAccountToCache(OPAccountStruct i_opAccountStruct,GWAccountStruct i_gwAccountStruct)
        {
            var accountId = new AccountId(i_gwAccountStruct.AccountID);
            // Accounts with a positive MasterID are skipped along with invalid gateway IDs, and
            // the caller sees false.
            if (i_opAccountStruct.MasterID > 0 || !accountId.IsValid())
                return false;

            _accountsCache.Add(accountId,
                               new TypedPair<GWAccountStruct, OPAccountStruct>(
                                   i_gwAccountStruct,
                                   i_opAccountStruct));

            // The account is still cached, but a non-positive OP account ID flags the whole cache
            // invalid, so the guarded queries throw until UpdateAccounts rebuilds it.
            if (i_opAccountStruct.AccountID <= 0)
                IsDataValid = false;

            return true;
        }
    }
}
