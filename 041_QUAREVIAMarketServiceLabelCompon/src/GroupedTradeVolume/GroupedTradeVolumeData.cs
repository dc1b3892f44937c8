/*
 * Holds a volume and a recently-traded flag as a value whose properties are set only in the
 * constructor.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.LabelComponents.GroupedTradeVolume
{
    /// <summary>
    ///     Immutable object containing data for Grouped Trade Volume Label.
    /// </summary>
    public sealed class GroupedTradeVolumeData : IComparable<GroupedTradeVolumeData>, IEquatable<GroupedTradeVolumeData>
    {
        /// <summary>
        /// Used as the no-data marker by the mapper and the output class, which compare against it
        /// by reference, since no == operator is defined here.
        /// </summary>
        public static GroupedTradeVolumeData Empty;
        
        public GroupedTradeVolumeData(decimal volume, bool wasTradedRecently)
        {
            Volume = volume;
            WasTradedRecently = wasTradedRecently;
        }

        public decimal Volume { get; private set; }

        public bool WasTradedRecently { get; private set; }

        public override int GetHashCode()
        {
            return HashCodeUtility.hash(
                HashCodeUtility.hash(HashCodeUtility.SEED, Volume),
                WasTradedRecently);
        }

        public override bool Equals(Object obj)
        {
            // An argument of any other type becomes null through as and yields false.
            return Equals(obj as GroupedTradeVolumeData);
        }

        public int CompareTo(GroupedTradeVolumeData other)
        {
            // Orders by Volume alone, so values with equal volume but different flags compare as 0
            // while Equals reports them unequal.
            return Volume.CompareTo(other.Volume);
        }

        public bool Equals(GroupedTradeVolumeData other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return Volume == other.Volume &&
                WasTradedRecently == other.WasTradedRecently;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}", Volume, WasTradedRecently);
        }
    }
}
