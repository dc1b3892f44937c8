/*
 * Exposes one row of a two-dimensional object array as a typed record; the array holds fields on
 * its first dimension and rows on its second. Each typed read looks up data[index, rowIndex] and
 * converts it with Convert. The nullable reads also turn a null cell, or a sentinel value for that
 * type, into null, while the non-nullable reads reject null through a verification check and
 * return sentinel values unchanged. Time values are treated as line time and converted to UTC
 * through TimeConverter, except the plain date read, which returns the stored value as it is.
 */
namespace QUAREVIA.Framework.Service.CdpClient
{
    #region Using Directives

    using System;

    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Service.CdpClientContract;
    using QUAREVIA.Framework.Core.Utility;

    #endregion

    internal sealed class CdpDataRow : IDataRow
    {
        #region Constants
        
        /// <summary>
        /// Sentinels that the nullable reads map to null. The double sentinel equals int.MinValue,
        /// which lets the integer conversions recognise it before casting; both 64-bit sentinels
        /// equal long.MaxValue.
        /// </summary>
        internal const double INVALID_DOUBLE_VALUE = -2147483648;
        internal const decimal INVALID_DECIMAL_VALUE = decimal.MinValue;
        /// <summary>
        /// 0x80000000 is 2147483648, the bit pattern of int.MinValue read as unsigned, and that is
        /// the value asNullableUInt32 produces from the double sentinel.
        /// </summary>
        internal const uint INVALID_UINT32_VALUE = 0x80000000;
        internal const int INVALID_INT32_VALUE = -2147483648;
        internal const long INVALID_INT64_VALUE = 0x7fffffffffffffff;
        internal const ulong INVALID_UINT64_VALUE = 0x7fffffffffffffff;
        internal static readonly DateTime INVALID_DATE_TIME_VALUE = DateTime.MinValue;
        /// <summary>
        /// The first array dimension indexes fields, so its length is the field count.
        /// </summary>
        private const int FIELD_SUBSCRIPT = 0;

        #endregion
        
        #region Fields
        
        /// <summary>
        /// Holds a reference to the caller's array, so the row reads it live.
        /// </summary>
        private readonly object[,] _data;
        private readonly int _rowIndex;

        #endregion
        
        #region Constructors
        
        /// <summary>
        /// Stores the array and row position without checking them; a rowIndex outside the array
        /// only fails when a value is read.
        /// </summary>
        public CdpDataRow(object[,] data, int rowIndex, bool isCompleted)
        {
            _data = data;
            _rowIndex = rowIndex;
            IsCompleted = isCompleted;
        }
        
        #endregion
        
        #region Properties

        public bool IsCompleted
        {
            get; 
            private set;
        }

        #endregion
        
        #region Interface QUAREVIA.Framework.Service.CdpClientContract.IDataRow
        
        int IDataRow.Length
        {
            get { return _data.GetLength(FIELD_SUBSCRIPT); }
        }

        /// <summary>
        /// Returns the raw cell, where index selects the field and the stored row index selects the
        /// record.
        /// </summary>
        public object this[int index]
        {
            get { return _data[index, _rowIndex]; }
        }

        double? IDataRow.AsNullableDouble(int index)
        {
            return asNullableDouble(getNullableData(index));
        }

        decimal? IDataRow.AsNullableDecimal(int index)
        {
            return asNullableDecimal(getNullableData(index));
        }

        uint? IDataRow.AsNullableUInt32(int index)
        {
            return asNullableUInt32(getNullableData(index));
        }

        int? IDataRow.AsNullableInt32(int index)
        {
            return asNullableInt32(getNullableData(index));
        }

        public short? AsNullableInt16(int index)
        {
            return asNullableInt16(getNullableData(index));
        }

        long? IDataRow.AsNullableInt64(int index)
        {
            return asNullableInt64(getNullableData(index));
        }

        ulong? IDataRow.AsNullableUInt64(int index)
        {
            return asNullableUInt64(getNullableData(index));
        }

        public DateTime? AsNullableUtcTime(int index)
        {
            return asNullableTime(getNullableData(index));
        }

        public DateTime? AsNullableDate(int index)
        {
            return asNullableDate(getNullableData(index));
        }

        public DateTime? AsNullableUtcDateTime(int index)
        {
            return asNullableDateTime(getNullableData(index));
        }

        TimeSpan? IDataRow.AsNullableTimeSpan(int index)
        {
            return asNullableTimeSpan(getNullableData(index));
        }

        /// <summary>
        /// The non-nullable reads go through getData, so a null cell fails its check, but sentinel
        /// values are converted like ordinary numbers.
        /// </summary>
        byte IDataRow.AsByte(int index)
        {
            return Convert.ToByte(getData(index));
        }

        short IDataRow.AsInt16(int index)
        {
            return Convert.ToInt16(getData(index));
        }

        int IDataRow.AsInt32(int index)
        {
            return Convert.ToInt32(getData(index));
        }

        long IDataRow.AsInt64(int index)
        {
            return Convert.ToInt64(getData(index));
        }

        double IDataRow.AsDouble(int index)
        {
            return Convert.ToDouble(getData(index));
        }

        public decimal AsDecimal(int index)
        {
            return Convert.ToDecimal(getData(index));
        }

        DateTime IDataRow.AsUtcDateTime(int index)
        {
            // Treats the stored value as line time and converts it to UTC.
            return TimeConverter.ConvertLineTimeToUtc(Convert.ToDateTime(getData(index)));
        }

        TimeSpan IDataRow.AsTimeSpan(int index)
        {
            // Measures the value from the OLE Automation zero date, so a value one day and six
            // hours after it gives 1.06:00:00.
            DateTime dateTimeValue = Convert.ToDateTime(getData(index));
            DateTime invalidValue = DateTime.FromOADate(0);
            return dateTimeValue - invalidValue;
        }

        string IDataRow.AsString(int index)
        {
            return Convert.ToString(getData(index));
        }

        bool IDataRow.AsBool(int index)
        {
            return Convert.ToBoolean(getData(index));
        }
        
        #endregion
        
        #region Methods

        /// <summary>
        /// Used by the non-nullable reads. It reads the cell twice, once for the check and once for
        /// the return.
        /// </summary>
        private object getData(int index)
        {
            QUAREVIAUtils.Verify(
                this[index] != null, 
                "Cdp record contains a NULL reference value. A value index is {0}", 
                index);
            return this[index];
        }

        /// <summary>
        /// Does no check, because the nullable converters treat null as a missing value.
        /// </summary>
        private object getNullableData(int index)
        {
            return this[index];
        }

        #endregion
        
        #region Class Methods

        /// <summary>
        /// Example: -2147483648.0 returns null, while 1.5 returns 1.5.
        /// </summary>
        private static double? asNullableDouble(object data)
        {
            if (data == null) return null;

            var value = Convert.ToDouble(data);
            if (value == INVALID_DOUBLE_VALUE) return null;

            return value;
        }

        private static decimal? asNullableDecimal(object data)
        {
            if (data == null) return null;

            var value = Convert.ToDecimal(data);

            if (value == INVALID_DECIMAL_VALUE) return null;

            return value;
        }

        /// <summary>
        /// A double cell is truncated through uint and then int. The double sentinel becomes
        /// int.MinValue, whose unsigned form equals INVALID_UINT32_VALUE, so it ends as null.
        /// </summary>
        private static uint? asNullableUInt32(object data)
        {
            if (data == null) return null;

            uint value;
            if (data is double)
            {
                double dataAsDouble = Convert.ToDouble(data);
                value = (uint)(dataAsDouble == INVALID_DOUBLE_VALUE ? INVALID_INT32_VALUE : (int)(uint)dataAsDouble);
            }
            else
            {
                value = Convert.ToUInt32(data);
            }

            if (value == INVALID_UINT32_VALUE) return null;

            return value;
        }

        /// <summary>
        /// For a double cell the sentinel is checked before the cast, and otherwise the fraction is
        /// dropped, so 42.7 becomes 42; other cell types go through Convert.ToInt32.
        /// </summary>
        private static int? asNullableInt32(object data)
        {
            if (data == null) return null;

            int value;
            if (data is double)
            {
                double dataAsDouble= Convert.ToDouble(data);
                value = dataAsDouble == INVALID_DOUBLE_VALUE ? INVALID_INT32_VALUE : (int)dataAsDouble;
            }
            else
            {
                value = Convert.ToInt32(data);
            }

            if (value == INVALID_INT32_VALUE) return null;

            return value;
        }

        /// <summary>
        /// Has no sentinel, so only a null cell gives null.
        /// </summary>
        private static short? asNullableInt16(object data)
        {
            if (data == null) return null;

            return Convert.ToInt16(data);
        }

        private static long? asNullableInt64(object data)
        {
            // The sentinel is compared after conversion, so any input that converts to
            // long.MaxValue reads as null.
            long? value = data == null ? null : (long?)Convert.ToInt64(data);

            if (value == INVALID_INT64_VALUE) return null;

            return value;
        }

        private static ulong? asNullableUInt64(object data)
        {
            ulong? value = data == null ? null : (ulong?) Convert.ToUInt64(data);

            if (value == INVALID_UINT64_VALUE) return null;

            return value;
        }

        /// <summary>
        /// Keeps only the time of day and attaches it to today's date in line time before
        /// converting to UTC. For example, a 09:30 value becomes 09:30 on the current line-time
        /// day, then UTC.
        /// </summary>
        private static DateTime? asNullableTime(object data)
        {
            if (data == null) return null;

            var value = Convert.ToDateTime(data);

            if (value == INVALID_DATE_TIME_VALUE) return null;

            return getUtcTime(value);
        }

        /// <summary>
        /// Unlike the other time reads, this one returns the value without any UTC conversion.
        /// </summary>
        private static DateTime? asNullableDate(object data)
        {
            if (data == null) return null;

            var value = Convert.ToDateTime(data);

            if (value == INVALID_DATE_TIME_VALUE) return null;

            return value;
        }
        private static DateTime? asNullableDateTime(object data)
        {
            if (data == null) return null;

            var value = Convert.ToDateTime(data);

            if (value == INVALID_DATE_TIME_VALUE) return null;

            return TimeConverter.ConvertLineTimeToUtc(value);
        }

        /// <summary>
        /// Uses DateTime.MinValue as the sentinel and otherwise measures from the OLE Automation
        /// zero date, in the same way as AsTimeSpan.
        /// </summary>
        private static TimeSpan? asNullableTimeSpan(object data)
        {
            if (data == null) return null;

            DateTime dateTimeValue = Convert.ToDateTime(data);
            DateTime invalidValue = DateTime.FromOADate(0);

            if (dateTimeValue == INVALID_DATE_TIME_VALUE) return null;

            return dateTimeValue - invalidValue;
        }

        /// <summary>
        /// Today's date is taken in line time, so near midnight it matches the line's calendar day
        /// rather than the UTC day.
        /// </summary>
        private static DateTime getUtcTime(DateTime lineTime)
        {
            var now = TimeConverter.ConvertUtcToLineTime(DateTime.UtcNow);

            return TimeConverter.ConvertLineTimeToUtc(new DateTime(now.Date.Ticks + lineTime.TimeOfDay.Ticks));
        }

        #endregion
    }
}
