using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// A date of an order filter: either the current trading date, whatever day that is when the
    /// filter is applied, or a fixed date. Compared by value and stored in archives.
    /// </summary>
    public sealed class OrderDate : IEquatable<OrderDate>
    {
        private const byte SERIALIZATION_VERSION = 0;

        private static readonly OrderDate _currentDate = new OrderDate(true, DateTime.MinValue);

        private readonly bool _isCurrentDate;
        private readonly DateTime _date;

        private OrderDate(bool isCurrentDate, DateTime date)
        {
            _isCurrentDate = isCurrentDate;
            _date = date.Date;
        }

        /// <summary>Gets the date that stands for the current trading date.</summary>
        public static OrderDate CurrentDate
        {
            get { return _currentDate; }
        }

        /// <summary>Gets whether this is the current trading date.</summary>
        public bool IsCurrentDate
        {
            get { return _isCurrentDate; }
        }

        /// <summary>Gets the fixed date; meaningful only when <see cref="IsCurrentDate"/> is false.</summary>
        public DateTime Date
        {
            get { return _date; }
        }

        /// <summary>Reads a date written by <see cref="Serialize"/>.</summary>
        public static OrderDate FromArchive(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            byte version = archive.ReadByte();
            QUAREVIAUtils.Verify(version == SERIALIZATION_VERSION, "Not supported serialization version of OrderDate: {0}.", version);
            if (archive.ReadBool())
            {
                return _currentDate;
            }

            return new OrderDate(false, new DateTime(archive.ReadInt64()));
        }

        /// <summary>Writes the date: a version byte, the current-date flag and, for a fixed date, its ticks.</summary>
        public void Serialize(IBitWriter archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            archive.WriteByte(SERIALIZATION_VERSION);
            archive.WriteBool(_isCurrentDate);
            if (!_isCurrentDate)
            {
                archive.WriteInt64(_date.Ticks);
            }
        }

        /// <inheritdoc/>
        public bool Equals(OrderDate other)
        {
            return other != null && other._isCurrentDate == _isCurrentDate && other._date == _date;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return Equals(obj as OrderDate);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _isCurrentDate), _date);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return _isCurrentDate ? "Current date" : _date.ToString("yyyy-MM-dd");
        }
    }
}
