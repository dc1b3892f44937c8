/*
 * Immutable value key that identifies one position subscription by contract, account, tracking
 * type, side, tracking day and three option flags. All eight values are set once in the
 * constructor. Equality, hashing and the text form each cover the same eight fields in the same
 * order, so two keys built from equal arguments compare equal and hash alike. That is what lets
 * the key serve in hashed collections.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;
using ToStringUtility = QUAREVIA.Framework.Domain.Data.ToStringUtility;

namespace QUAREVIA.Market.Service.TradingComponents.AggregatingPositionProvider
{
    /// <summary>
    /// Sealed, so the as-cast in Equals(object) can only yield this exact type, which keeps
    /// equality symmetric between two instances.
    /// </summary>
    internal sealed class PositionObserverIdentityKey : IEquatable<PositionObserverIdentityKey>
    {
        /// <summary>
        /// Contract and accountId pass through the argument-check helpers and the values they
        /// return are stored; the other six arguments are kept as given. The setters are private
        /// and written only here, so the hash code cannot change while the key sits in a
        /// dictionary.
        /// </summary>
        public PositionObserverIdentityKey(string contract, AccountId accountId, PositionTrackingType positionTrackingType, OrderSide orderSide, PositionTrackingDay positionTrackingDay, bool isPreferredSymbol, bool needQuoteUpdates, bool needOutrightClearingPositions)
        {
            Contract = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(contract, "contract");
            AccountId = QUAREVIAUtils.EnsureArgumentNotNull(accountId, "accountId");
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
            // Folds each field into a running hash that starts from the seed, in the same order
            // that Equals compares them. Any field added to the key must be added both here and in
            // Equals, or equal keys could hash differently.
            return HashCodeUtility.hash(
                HashCodeUtility.hash(
                    HashCodeUtility.hash(
                        HashCodeUtility.hash(
                            HashCodeUtility.hash(
                                HashCodeUtility.hash(
                                    HashCodeUtility.hash(
                                        HashCodeUtility.hash(HashCodeUtility.SEED, Contract),
                                        AccountId),
                                    PositionTrackingType),
                                OrderSide),
                            PositionTrackingDay),
                        IsPreferredSymbol),
                    NeedQuoteUpdates),
                NeedOutrightClearingPositions);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PositionObserverIdentityKey);
        }

        public override string ToString()
        {
            return new ToStringUtility(typeof(PositionObserverIdentityKey))
                .Append("Contract", Contract)
                .Append("AccountId", AccountId)
                .Append("PositionTrackingType", PositionTrackingType)
                .Append("OrderSide", OrderSide)
                .Append("PositionTrackingDay", PositionTrackingDay)
                .Append("IsPreferredSymbol", IsPreferredSymbol)
                .Append("NeedQuoteUpdates", NeedQuoteUpdates)
                .Append("NeedOutrightClearingPositions", NeedOutrightClearingPositions)
                .ToString();
        }

        public bool Equals(PositionObserverIdentityKey other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Contract uses string.Equals, an ordinal case-sensitive comparison, so contracts that
            // differ only in case are different keys. AccountId is compared through its own
            // Equals, and the enums and flags by value.
            return Contract.Equals(other.Contract) &&
                   AccountId.Equals(other.AccountId) &&
                   PositionTrackingType == other.PositionTrackingType &&
                   OrderSide == other.OrderSide &&
                   PositionTrackingDay == other.PositionTrackingDay &&
                   IsPreferredSymbol == other.IsPreferredSymbol &&
                   NeedQuoteUpdates == other.NeedQuoteUpdates &&
                   NeedOutrightClearingPositions == other.NeedOutrightClearingPositions;
        }
    }
}
