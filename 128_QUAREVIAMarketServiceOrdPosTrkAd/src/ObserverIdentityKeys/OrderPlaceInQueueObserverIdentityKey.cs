/*
 * Identifies a pairing of a symbol string and an AccountId, and two keys are equal only when both
 * parts are equal. The hash folds Symbol and then AccountId into HashCodeUtility.SEED. Unlike the
 * other keys here, the constructor runs no argument checks.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter.ObserverIdentityKeys
{
    internal sealed class OrderPlaceInQueueObserverIdentityKey : IEquatable<OrderPlaceInQueueObserverIdentityKey>
    {
        public readonly string Symbol;
        public readonly AccountId AccountId;

        public OrderPlaceInQueueObserverIdentityKey(string symbol, AccountId accountId)
        {
            Symbol = symbol;
            AccountId = accountId;
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, Symbol), AccountId);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as OrderPlaceInQueueObserverIdentityKey);
        }

        public override string ToString()
        {
            return (new ToStringUtility(typeof (OrderPlaceInQueueObserverIdentityKey))
                        .Append("Contract", Symbol)
                        .Append("AccountId", AccountId)).ToString();
        }

        #region IEquatable<OrderPlaceInQueueObserverIdentityKey> Members

        public bool Equals(OrderPlaceInQueueObserverIdentityKey other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Symbol comparison uses String.Equals(string), which is ordinal and case-sensitive,
            // so symbols differing only in letter case form different keys. Both fields must be
            // non-null, because their Equals is called on this instance.
            return Symbol.Equals(other.Symbol) && AccountId.Equals(other.AccountId);
        }

        #endregion
    }
}
