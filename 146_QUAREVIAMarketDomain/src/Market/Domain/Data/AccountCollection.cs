using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// A set of trading accounts, or all accounts. Compared by value and stored in archives (a
    /// version byte, the all-accounts flag, then the gateway account ids).
    /// </summary>
    public sealed class AccountCollection : IArchiveSerializable, IEquatable<AccountCollection>
    {
        private const byte SERIALIZATION_VERSION = 0;

        private bool _areAllAccounts;
        private List<AccountId> _accountIds;

        private AccountCollection(bool areAllAccounts, IEnumerable<AccountId> accountIds)
        {
            _areAllAccounts = areAllAccounts;
            _accountIds = accountIds.Distinct().ToList();
        }

        /// <summary>Creates the collection of one account.</summary>
        public static AccountCollection FromAccount(AccountId accountId)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(accountId, "accountId");
            return new AccountCollection(false, new[] { accountId });
        }

        /// <summary>Creates the collection of the given accounts.</summary>
        public static AccountCollection FromAccounts(IEnumerable<AccountId> accountIds)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(accountIds, "accountIds");
            return new AccountCollection(false, accountIds);
        }

        /// <summary>Creates the collection that stands for all accounts; it lists no ids.</summary>
        public static AccountCollection FromAllAccounts()
        {
            return new AccountCollection(true, Enumerable.Empty<AccountId>());
        }

        /// <summary>Reads a collection written by <see cref="Serialize"/>.</summary>
        public static AccountCollection FromArchive(IBitReader archive)
        {
            var collection = new AccountCollection(false, Enumerable.Empty<AccountId>());
            collection.Deserialize(archive);
            return collection;
        }

        /// <summary>Gets whether the collection stands for all accounts.</summary>
        public bool AreAllAccounts
        {
            get { return _areAllAccounts; }
        }

        /// <summary>Gets the accounts of the collection; empty for all accounts.</summary>
        public IEnumerable<AccountId> AccountIds
        {
            get { return _accountIds.AsReadOnly(); }
        }

        /// <inheritdoc/>
        public void Serialize(IBitWriter archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            archive.WriteByte(SERIALIZATION_VERSION);
            archive.WriteBool(_areAllAccounts);
            archive.WriteInt32(_accountIds.Count);
            foreach (AccountId accountId in _accountIds)
            {
                archive.WriteInt32(accountId.GatewayAccountId);
            }
        }

        /// <inheritdoc/>
        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            byte version = archive.ReadByte();
            switch (version)
            {
                case 0:
                    _areAllAccounts = archive.ReadBool();
                    int count = archive.ReadInt32();
                    var accountIds = new List<AccountId>(count);
                    for (int i = 0; i < count; i++)
                    {
                        accountIds.Add(new AccountId(archive.ReadInt32()));
                    }
                    _accountIds = accountIds;
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version of AccountCollection: {0}.", version);
                    break;
            }
        }

        /// <summary>
        /// Two collections are equal when both stand for all accounts or both hold the same
        /// accounts, in any order.
        /// </summary>
        public bool Equals(AccountCollection other)
        {
            if (other == null)
            {
                return false;
            }

            if (_areAllAccounts || other._areAllAccounts)
            {
                return _areAllAccounts == other._areAllAccounts;
            }

            return _accountIds.Count == other._accountIds.Count && !_accountIds.Except(other._accountIds).Any();
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return Equals(obj as AccountCollection);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            if (_areAllAccounts)
            {
                return HashCodeUtility.hash(HashCodeUtility.SEED, true);
            }

            int hash = HashCodeUtility.SEED;
            foreach (int id in _accountIds.Select(accountId => accountId.GatewayAccountId).OrderBy(id => id))
            {
                hash = HashCodeUtility.hash(hash, id);
            }
            return hash;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return _areAllAccounts ? "All accounts" : string.Join(", ", _accountIds.Select(accountId => accountId.ToString()).ToArray());
        }
    }
}
