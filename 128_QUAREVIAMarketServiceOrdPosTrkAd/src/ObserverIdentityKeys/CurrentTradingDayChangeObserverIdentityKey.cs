/*
 * Immutable key over a sequence of AccountId values, compared through ArrayUtil.SetEquals rather
 * than by reference to the sequence. GetHashCode folds the sequence into HashCodeUtility.SEED, and
 * ToString lists it under AccountIds.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter.ObserverIdentityKeys
{
    internal sealed class CurrentTradingDayChangeObserverIdentityKey : IEquatable<CurrentTradingDayChangeObserverIdentityKey>
    {
        /// <summary>
        /// Readonly fixes only the reference, while equality depends on the contents of this
        /// sequence, so they should not change after the key is built.
        /// </summary>
        public readonly IEnumerable<AccountId> AccountIds;

        public CurrentTradingDayChangeObserverIdentityKey(IEnumerable<AccountId> accountIds)
        {
            AccountIds = accountIds.EnsureArgumentNotNull("accountIds");
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.SEED, AccountIds);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CurrentTradingDayChangeObserverIdentityKey);
        }

        public override string ToString()
        {
            return new ToStringUtility(typeof(CurrentTradingDayChangeObserverIdentityKey)).Append("AccountIds", AccountIds).ToString();
        }

        #region IEquatable<CurrentTradingDayChangeObserverIdentityKey> Members

        public bool Equals(CurrentTradingDayChangeObserverIdentityKey other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Reached only when other is a distinct non-null instance, and the result is whatever
            // ArrayUtil.SetEquals reports for the two sequences.
            return ArrayUtil.SetEquals(AccountIds, other.AccountIds);
        }

        #endregion
    }
}
