/*
 * Identifies one subscription by its symbol and subscription parameters. It uses value equality,
 * so two requests with the same symbol and parameters compare equal and get the same hash. The
 * constructor passes both arguments through the EnsureArgument guards before storing them.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract.Label;

namespace QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider
{
    /// <summary>
    /// Subscription ID, which includes information about symbol and subscription parameters.
    /// </summary>
    internal sealed class SubscriptionId : IEquatable<SubscriptionId>
    {
        public SubscriptionId(string symbol, LabelSubscriptionParameters parameters)
        {
            Symbol = symbol.EnsureArgumentNotNullOrEmpty(nameof(symbol));
            SubscriptionParameters = parameters.EnsureArgumentNotNull(nameof(parameters));
        }

        public string Symbol { get; private set; }

        public LabelSubscriptionParameters SubscriptionParameters { get; private set; }

        /// <inheritdoc />
        public bool Equals(SubscriptionId other)
        {
            if (ReferenceEquals(null, other))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Symbols compare ordinally, so ids whose symbols differ only in case are different;
            // the parameters compare with their own Equals.
            return string.Equals(Symbol, other.Symbol, StringComparison.Ordinal) &&
                   SubscriptionParameters.Equals(other.SubscriptionParameters);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // For a non-SubscriptionId argument, as gives null, which the null check turns into
            // false.
            return Equals(obj as SubscriptionId);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Combines the same two values that Equals compares, so equal ids hash alike as long
            // as the parameters' hash agrees with their Equals.
            return
                HashCodeUtility.hash(
                    HashCodeUtility.hash(HashCodeUtility.SEED, Symbol), SubscriptionParameters);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return new ToStringUtility(typeof(SubscriptionId))
                .Append("Symbol", Symbol)
                .Append("SubscriptionParameters", SubscriptionParameters)
                .ToString();
        }
    }
}
