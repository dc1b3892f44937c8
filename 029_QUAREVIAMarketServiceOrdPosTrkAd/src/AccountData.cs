/*
 * Holds one account's details, and its identity is the AccountId alone. Equals and GetHashCode
 * look only at the id, so two instances with different names or FCM fields still compare equal and
 * fall into a single entry in a hash set or dictionary. Empty uses id 0 and empty strings, and
 * ToString lists every field.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using System;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public sealed class AccountData : IEquatable<AccountData>
    {
        /// <summary>
        /// Shared placeholder; since equality uses only the id, any other AccountData built with id
        /// 0 equals Empty.
        /// </summary>
        public static readonly AccountData Empty =
            new AccountData(new AccountId(0), string.Empty, string.Empty, string.Empty, string.Empty, false);

        public AccountData(AccountId accountId, string name, string fcmId, string fcmAccountId, string fcmName,
            bool allowExtendedSide)
        {
            // Only the id goes through a guard; the string fields and the flag are stored as
            // given, so they may be null.
            AccountId = QUAREVIAUtils.EnsureArgumentNotNull(accountId, nameof(accountId));
            Name = name;
            FcmId = fcmId;
            FcmAccountId = fcmAccountId;
            FcmName = fcmName;
            AllowExtendedSide = allowExtendedSide;
        }

        public AccountId AccountId { get; private set; }

        public string Name { get; private set; }

        public string FcmId { get; private set; }

        public string FcmAccountId { get; private set; }

        public string FcmName { get; private set; }

        public bool AllowExtendedSide { get; private set; }

        public bool Equals(AccountData other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Kept in step with GetHashCode, which also hashes only AccountId.
            return
                AccountId.Equals(other.AccountId);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AccountData);
        }

        public override int GetHashCode()
        {
            return
                AccountId.GetHashCode();
        }

        public override string ToString()
        {
            return
                new ToStringUtility(typeof (AccountData))
                    .Append(nameof(AccountId), AccountId)
                    .Append(nameof(Name), Name)
                    .Append(nameof(FcmId), FcmId)
                    .Append(nameof(FcmAccountId), FcmAccountId)
                    .Append(nameof(FcmName), FcmName)
                    .Append(nameof(AllowExtendedSide), AllowExtendedSide)
                    .ToString();
        }
    }
}
