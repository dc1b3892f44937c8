/*
 * Identifies a scale by a pair of non-empty Type and SubType strings. Two values are equal when
 * both parts match, ignoring case under the invariant culture. GetHashCode hashes each part with
 * the same case-insensitive comparer, so values that compare equal get equal hash codes and can be
 * used as dictionary keys.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Charting.Manager
{
    /// <summary>
    /// Represents type of <see cref="Scale"/>
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("ScaleType: Type={Type}, SubType={SubType}")]
    public struct ScaleType : IEquatable<ScaleType>
    {
        public readonly string Type;
        public readonly string SubType;

        /// <summary>
        /// Both parts are checked before assignment, so a constructed value never holds an empty
        /// part, while default(ScaleType) still has both fields null.
        /// </summary>
        public ScaleType(string type, string subtype)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(type, "type");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(subtype, "subtype");

            this.Type = type;
            this.SubType = subtype;
        }

        public bool Equals(ScaleType other)
        {
            // Comparison ignores case in both fields. GetHashCode is overridden below to
            // follow this equality in hashed collections.
            if (0 != String.Compare(Type, other.Type, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            if (0 != String.Compare(SubType, other.SubType, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            // Only a boxed ScaleType can match; null or any other type gives false.
            return obj is ScaleType && Equals((ScaleType)obj);
        }

        public override int GetHashCode()
        {
            // The null checks cover default(ScaleType), whose fields the constructor never set; a
            // null part contributes 0.
            int typeHash = Type == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(Type);
            int subTypeHash = SubType == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(SubType);
            // Unchecked keeps overflow wrapping even in a checked build; "Price"/"Linear" and
            // "PRICE"/"linear" yield the same hash.
            return unchecked(typeHash * 31 + subTypeHash);
        }

    }

}
