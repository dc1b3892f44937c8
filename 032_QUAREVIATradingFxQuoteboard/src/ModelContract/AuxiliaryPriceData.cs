/*
 * Value object holding the formatted net change, its sign and the formatted spread. Equality and
 * the hash both cover exactly these three fields, so two separately built instances with the same
 * text and sign compare equal.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.FxQuoteboard.Domain;

namespace QUAREVIA.Trading.FxQuoteboard.ModelContract
{
    internal sealed class AuxiliaryPriceData : IEquatable<AuxiliaryPriceData>
    {
        #region Construction

        public AuxiliaryPriceData(string formattedNetChange, NetChangeType netChangeType, string formattedSpread)
        {
            FormattedNetChange = formattedNetChange;
            NetChangeType = netChangeType;
            FormattedSpread = formattedSpread;
        }

        #endregion

        #region Accessors

        public string FormattedNetChange { get; private set; }
        public NetChangeType NetChangeType { get; private set; }
        public string FormattedSpread { get; private set; }

        #endregion

        #region Object

        public override int GetHashCode()
        {
            // Chains the same three fields that Equals compares, keeping equal instances' hashes
            // equal.
            var hashCode = HashCodeUtility.hash(HashCodeUtility.SEED, FormattedNetChange);
            hashCode = HashCodeUtility.hash(hashCode, NetChangeType);
            return HashCodeUtility.hash(hashCode, FormattedSpread);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AuxiliaryPriceData);
        }

        public bool Equals(AuxiliaryPriceData other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // A null argument gives false; the strings are compared by value with ==.
            return !ReferenceEquals(null, other) &&
                   FormattedNetChange == other.FormattedNetChange &&
                   NetChangeType == other.NetChangeType &&
                   FormattedSpread == other.FormattedSpread;
        }

        #endregion

        /// <summary>
        /// Shared default with empty text and a Flat sign; any instance built from the same values
        /// equals it.
        /// </summary>
        public static AuxiliaryPriceData Empty = new AuxiliaryPriceData(string.Empty, NetChangeType.Flat, string.Empty);
    }
}
