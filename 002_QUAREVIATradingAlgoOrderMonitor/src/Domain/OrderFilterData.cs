using System;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Domain
{
    /// <summary>
    /// Data for filtering orders. Can be serialized/deserialized.
    /// </summary>
    public sealed class OrderFilterData : IEquatable<OrderFilterData>, IArchiveSerializable
    {
        #region Ctors

        /// <summary>
        /// Constructs an instance of <see cref="OrderFilterData"/> from parameters
        /// </summary>
        /// <param name="accountCollection"> Order's account shoul be included in accounts collection. Not null </param>
        /// <param name="symbol"> Order's symbol should equal to the symbol. Not null </param>
        /// <param name="startDate"> Order's place time shoul be later then or equal to starting time. Not null </param>
        /// <param name="endDate"> Order's place time shoul be earlier then or equal to ending time. Not null </param>
        /// <param name="orderStatus"> Order's status shoul equal to the order status </param>
        public OrderFilterData(AccountCollection accountCollection, string symbol, OrderDate startDate, OrderDate endDate, OrderStatus orderStatus)
        {
            // Every reference field is checked for null, so Equals and GetHashCode can dereference
            // them without a null check.
            AccountCollection = ExceptionUtility.EnsureArgumentNotNull(accountCollection, "accountCollection");
            Symbol = ExceptionUtility.EnsureArgumentNotNull(symbol, "symbol");
            StartDate = ExceptionUtility.EnsureArgumentNotNull(startDate, "startDate");
            EndDate = ExceptionUtility.EnsureArgumentNotNull(endDate, "endDate");
            OrderStatus = orderStatus;
        }
        /// <summary>
        /// Constructs an instance of <see cref="OrderFilterData"/> from obtained data
        /// </summary>
        /// <param name="archive"> Source archive with serialized order filter data </param>
        public OrderFilterData(IBitReader archive)
        {
            // The archive constructor skips the null checks and relies on the deserialized data.
            Deserialize(archive);
        }

        #endregion

        #region Interface

        public AccountCollection AccountCollection { get; private set; }
        public string Symbol { get; private set; }
        public OrderDate StartDate { get; private set; }
        public OrderDate EndDate { get; private set; }
        public OrderStatus OrderStatus { get; private set; }

        #endregion

        #region IArchiveSerializable
        
        private const byte SERIALIZATION_VERSION = 0;

        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[OrderFilterData.Serialize] Start. Version: {0}.", SERIALIZATION_VERSION);
            ExceptionUtility.EnsureArgumentNotNull(archive, "archive");
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
            Log.Debug("[OrderFilterData.Serialize] Finish.");
        }
        public void Deserialize(IBitReader archive)
        {
            ExceptionUtility.EnsureArgumentNotNull(archive, "archive");
            var version = archive.ReadByte();
            Log.Debug("[OrderFilterData.Deserialize] Start. Version: {0}.", version);
            // Only version 0 exists. Any other version throws through Verify.
            if (version == SERIALIZATION_VERSION)
            {
                deserializeVersion0(archive);
            }
            else
            {
                ExceptionUtility.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
            }
            Log.Debug("[OrderFilterData.Deserialize] Finish.");
        }

        #endregion

        #region Overriden

        #region IEquatable<OrderFilterData>

        public override bool Equals(object obj)
        {
            return Equals(obj as OrderFilterData);
        }
        /// <summary>
        /// Hashes the same five fields that Equals compares, so equal filters always have equal
        /// hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return
                HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, AccountCollection), Symbol), StartDate), EndDate), OrderStatus);
        }

        #endregion

        public override string ToString()
        {
            return new ToStringUtility(typeof(OrderFilterData))
                .Append("AccountCollection", AccountCollection)
                .Append("Symbol", Symbol)
                .Append("StartDate", StartDate)
                .Append("EndDate", EndDate)
                .Append("OrderStatus", OrderStatus)
                .ToString();
        }
        #endregion

        #region Internals

        #region IEquatable<OrderFilterData>

        public bool Equals(OrderFilterData other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            return AccountCollection.Equals(other.AccountCollection) && Symbol == other.Symbol && StartDate.Equals(other.StartDate) && EndDate.Equals(other.EndDate) && OrderStatus == other.OrderStatus;
        }
        #endregion

        private void serializeRecentVersion(IBitWriter archive)
        {
            // AccountCollection is IArchiveSerializable with unknown version. To avoid collisions we should write its array length first
            var accountCollectionWriter = new BitWriter();
            AccountCollection.Serialize(accountCollectionWriter);

            // Same as AccountCollection
            var startDateWriter = new BitWriter();
            StartDate.Serialize(startDateWriter);

            // Same as AccountCollection
            var endDateWriter = new BitWriter();
            EndDate.Serialize(endDateWriter);

            // The write order is accounts, symbol, start date, end date, status, and
            // deserializeVersion0 reads in the same order.
            archive.WriteCountedByteArray(accountCollectionWriter.Bytes);
            archive.WriteString(Symbol);
            archive.WriteCountedByteArray(startDateWriter.Bytes);
            archive.WriteCountedByteArray(endDateWriter.Bytes);
            // The status is stored as its Int32 value, so renumbering OrderStatus members would
            // change the meaning of stored filters.
            ArchiveUtils.WriteInt32(archive, (int) OrderStatus);
        }
        private void deserializeVersion0(IBitReader archive)
        {
            // All raw fields are read first, in stream order. The nested objects are decoded
            // afterwards from their own byte arrays, so a nested reader cannot consume bytes that
            // belong to the outer stream.
            var accountCollectionArray = archive.ReadCountedByteArray();
            Symbol = archive.ReadString();
            var startDateArray = archive.ReadCountedByteArray();
            var endDateArray = archive.ReadCountedByteArray();
            OrderStatus = (OrderStatus) ArchiveUtils.ReadInt32(archive);

            var accountCollectionReader = new BitReader(accountCollectionArray);
            AccountCollection = AccountCollection.FromArchive(accountCollectionReader);

            var startDateReader = new BitReader(startDateArray);
            StartDate = OrderDate.FromArchive(startDateReader);

            var endDateReader = new BitReader(endDateArray);
            EndDate = OrderDate.FromArchive(endDateReader);
        }

        #endregion
    }
}
