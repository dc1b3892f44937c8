/*
 * Wraps an optional volume and an implied flag for a cell, ordering by volume and using both
 * fields as its identity in Equals and GetHashCode.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.Domain.Data.CellsData
{
    public sealed class VolumeData:
        IComparable<VolumeData>,
        IEquatable<VolumeData>
    {
        public VolumeData(decimal? volume, bool isVolumeImplied)
        {
            Volume = volume;
            IsVolumeImplied = isVolumeImplied;
        }

        public decimal? Volume { get; private set; }

        public bool IsVolumeImplied { get; private set; }

        public override string ToString()
        {
            // A null Volume gives an empty string, as Nullable ToString does.
            return Volume.ToString();
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, Volume),
                IsVolumeImplied);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as VolumeData);
        }

        #region IComparable<VolumeData> Members

        /// <summary>
        /// A null other sorts before this instance; Comparer&lt;decimal?&gt;.Default also places a
        /// null Volume before any value.
        /// </summary>
        public int CompareTo(VolumeData other)
        {
            if (other == null) {
                return 1;
            }
            return Comparer<decimal?>.Default.Compare(Volume, other.Volume);
        }

        #endregion

        #region IEquatable<VolumeData> Members

        /// <summary>
        /// The lifted == makes two null volumes equal and a null and a value unequal.
        /// </summary>
        public bool Equals(VolumeData other)
        {
            if (other == null) {
                return false;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }

            return Volume == other.Volume &&
                IsVolumeImplied == other.IsVolumeImplied;
        }

        #endregion
    }
}
