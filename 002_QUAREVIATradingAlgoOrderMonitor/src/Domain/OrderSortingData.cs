/*
 * Carries one sort setting, a criterion and a sorting order, with value equality, hashing and a
 * versioned binary form. An instance is built either from the two values or by reading an archive
 * written by Serialize. Serialize writes a version byte and then both values as 32-bit integers.
 * Deserialize accepts only that version and reads the values back in the same order.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Domain
{
    public sealed class OrderSortingData : IEquatable<OrderSortingData> , IArchiveSerializable
    {
        #region Private Member Variables
        private const byte SERIALIZATION_VERSION = 0;
        #endregion Private Member Variables

        #region Construction

        public OrderSortingData(SortingCriterion sortingCriterion, SortingOrder sortingOrder)
        {
            // These values are cast to and from int in serialization. As value types,
            // EnsureArgumentNotNull cannot throw for them and only returns them.
            SortingCriterion = ExceptionUtility.EnsureArgumentNotNull(sortingCriterion, "sortingCriterion");
            SortingOrder = ExceptionUtility.EnsureArgumentNotNull(sortingOrder, "sortingOrder");
        }

        /// <summary>
        /// The archive must start with the version byte that Serialize writes.
        /// </summary>
        public OrderSortingData(IBitReader archive)
        {
            Deserialize(archive);
        }

        #endregion Construction

        public SortingCriterion SortingCriterion { get; private set; }

        public SortingOrder SortingOrder { get; private set; }

        #region Override/overload

        /// <summary>
        /// The as cast turns any other type into null, which the typed Equals reports as false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as OrderSortingData);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, starting from HashCodeUtility.SEED
            // with the criterion first, so equal instances hash alike.
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, SortingCriterion), SortingOrder);
        }

        public override string ToString()
        {
            return new ToStringUtility(typeof (OrderSortingData)).
                Append("SortingCriterion", SortingCriterion).
                Append("SortingOrder", SortingOrder).
                ToString();
        }

        #endregion Override/overload

        #region IEquatable<OrderSortingData> Members

        public bool Equals(OrderSortingData other)
        {
            if (other == null)
            {
                return false;
            }

            // The class does not overload ==, so this is a reference check that short-cuts
            // comparing an instance with itself.
            if (other == this)
            {
                return true;
            }

            return SortingCriterion == other.SortingCriterion && SortingOrder == other.SortingOrder;
        }

        #endregion IEquatable<OrderSortingData> Members

        #region Serialization

        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[OrderSortingData.Serialize] Start. Version: {0}.", SERIALIZATION_VERSION);

            ExceptionUtility.EnsureArgumentNotNull(archive, "archive");
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
            
            Log.Debug("[OrderSortingData.Serialize] Finish.");
        }

        public void Deserialize(IBitReader archive)
        {
            ExceptionUtility.EnsureArgumentNotNull(archive, "archive");
            var version = archive.ReadByte();

            Log.Debug("[OrderSortingData.Deserialize] Start. Version: {0}.", version);

            if (version == SERIALIZATION_VERSION)
            {
                deserializeVersion0(archive);
            }
            else
            {
                // Verify(false, ...) always throws, so an unknown version reads nothing further
                // and the Finish log is never reached.
                ExceptionUtility.Verify(false, "Not supported serialization version {0} of type {1}.",
                                        version, GetType());
            }

            Log.Debug("[OrderSortingData.Deserialize] Finish.");
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            // Version 0 readers expect exactly the criterion and then the order; a different
            // layout would need a new SERIALIZATION_VERSION and a matching branch in Deserialize.
            archive.WriteInt32((int)SortingCriterion);
            archive.WriteInt32((int)SortingOrder);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            // Each int is cast back with no range check, so any stored number is accepted as is.
            SortingCriterion = (SortingCriterion)archive.ReadInt32();
            SortingOrder = (SortingOrder)archive.ReadInt32();
        }

        #endregion Serialization
    }
}
