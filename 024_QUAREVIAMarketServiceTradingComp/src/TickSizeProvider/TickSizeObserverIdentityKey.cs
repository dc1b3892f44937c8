/*
 * Identity key for the tick size observer cache. Two keys are equal when their full symbols match
 * as case-sensitive ordinal strings, and the hash comes from the symbol alone, so equal keys hash
 * alike. The constructor rejects a null or empty symbol.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Market.Service.TradingComponents.TickSizeProvider
{
    internal sealed class TickSizeObserverIdentityKey : IEquatable<TickSizeObserverIdentityKey>
    {
        public TickSizeObserverIdentityKey(string fullSymbol)
        {
            FullSymbol = fullSymbol.EnsureArgumentNotNullOrEmpty("fullSymbol");
        }

        public string FullSymbol { get; private set; }

        public override bool Equals(object other)
        {
            return Equals(other as TickSizeObserverIdentityKey);
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.SEED, FullSymbol);
        }

        public override string ToString()
        {
            return new ToStringUtility(typeof(TickSizeObserverIdentityKey))
                .Append("FullSymbol", FullSymbol)
                .ToString();
        }

        public bool Equals(TickSizeObserverIdentityKey other)
        {
            if (other == null)
                return false;

            // The class defines no == operator, so this is a reference check that skips comparing
            // an instance with itself.
            if (this == other)
                return true;

            return FullSymbol.Equals(other.FullSymbol);
        }
    }
}
