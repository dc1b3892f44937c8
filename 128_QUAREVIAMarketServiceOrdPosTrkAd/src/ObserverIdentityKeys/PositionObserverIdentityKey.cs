/*
 * Immutable key that identifies a position request by eight values: contract, account, tracking
 * type, order side, tracking day and three flags. Equality and the hash code use all eight, so
 * requests that differ in any single flag are distinct keys. Each value is set once in the
 * constructor behind a private setter, which keeps the hash fixed while the key is stored in a
 * hashed collection. The using alias pins OrderSide to the OrdPosTrkAdapterContract type.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter.ObserverIdentityKeys
{
    internal sealed class PositionObserverIdentityKey : IEquatable<PositionObserverIdentityKey>
    {
        public PositionObserverIdentityKey(
                string contract,
                AccountId accountId,
                PositionTrackingType positionTrackingType,
                OrderSide orderSide,
                PositionTrackingDay positionTrackingDay,
                bool isPreferredSymbol,
                bool needQuoteUpdates,
                bool needOutrightClearingPositions)
        {
            // Contract passes through EnsureArgumentNotNullOrEmpty and AccountId through
            // EnsureArgumentNotNull, because Equals calls Equals on both without null checks. The
            // other six values are stored as given.
            Contract = contract.EnsureArgumentNotNullOrEmpty("contract");
            AccountId = accountId.EnsureArgumentNotNull("accountId");
            PositionTrackingType = positionTrackingType;
            OrderSide = orderSide;
            PositionTrackingDay = positionTrackingDay;
            IsPreferredSymbol = isPreferredSymbol;
            NeedQuoteUpdates = needQuoteUpdates;
            NeedOutrightClearingPositions = needOutrightClearingPositions;
        }

        public string Contract { get; private set; }
        public AccountId AccountId { get; private set; }
        public PositionTrackingType PositionTrackingType { get; private set; }
        public OrderSide OrderSide { get; private set; }
        public PositionTrackingDay PositionTrackingDay { get; private set; }
        public bool IsPreferredSymbol { get; private set; }
        public bool NeedQuoteUpdates { get; private set; }
        public bool NeedOutrightClearingPositions { get; private set; }

        public override int GetHashCode()
        {
            // The innermost call folds Contract into SEED, and each outer call folds in the next
            // property in declaration order, ending with NeedOutrightClearingPositions. A property
            // added here must also be compared in Equals, and the reverse, to keep equality and
            // hashing consistent.
            return HashCodeUtility.hash(
                    HashCodeUtility.hash(
                            HashCodeUtility.hash(
                                    HashCodeUtility.hash(
                                            HashCodeUtility.hash(
                                                    HashCodeUtility.hash(
                                                            HashCodeUtility.hash(
                                                                    HashCodeUtility.hash(HashCodeUtility.SEED, Contract),
                                                                    AccountId),
                                                            PositionTrackingType), OrderSide), PositionTrackingDay),
                            IsPreferredSymbol), NeedQuoteUpdates), NeedOutrightClearingPositions);
        }

        public override bool Equals(object obj)
        {
            // A null argument, or an argument that is not a PositionObserverIdentityKey, casts to
            // null and returns false.
            return Equals(obj as PositionObserverIdentityKey);
        }

        public override string ToString()
        {
            return (new ToStringUtility(typeof (PositionObserverIdentityKey))
                        .Append("Contract", Contract)
                        .Append("AccountId", AccountId)
                        .Append("PositionTrackingType", PositionTrackingType)
                        .Append("OrderSide", OrderSide)
                        .Append("PositionTrackingDay", PositionTrackingDay)
                        .Append("IsPreferredSymbol", IsPreferredSymbol)
                        .Append("NeedQuoteUpdates", NeedQuoteUpdates)
                        .Append("NeedOutrightClearingPositions", NeedOutrightClearingPositions)).ToString();
        }

        #region IEquatable<PositionObserverIdentityKey> Members

        public bool Equals(PositionObserverIdentityKey other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Contract uses String.Equals(string), an ordinal case-sensitive match, so two
            // contracts written in different letter cases give unequal keys. The remaining values
            // are compared with ==, and && stops at the first mismatch.
            return Contract.Equals(other.Contract) && AccountId.Equals(other.AccountId) &&
                   PositionTrackingType == other.PositionTrackingType && OrderSide == other.OrderSide &&
                   PositionTrackingDay == other.PositionTrackingDay && IsPreferredSymbol == other.IsPreferredSymbol &&
                   NeedQuoteUpdates == other.NeedQuoteUpdates &&
                   NeedOutrightClearingPositions == other.NeedOutrightClearingPositions;
        }

        #endregion
    }
}
