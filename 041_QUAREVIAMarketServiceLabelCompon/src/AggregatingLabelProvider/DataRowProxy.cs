/*
 * Presents a chosen subset of columns from another data row as a row of its own: each accessor
 * takes a proxy column index, translates it through the index array given to the constructor and
 * reads that column of the current underlying row. The underlying row is set separately with
 * SetDataRow and can be swapped, so one proxy with a fixed column mapping can be pointed at
 * successive rows. Every accessor except Length and ToString dereferences the underlying row, so
 * SetDataRow has to be called first.
 */
using System;
using System.Text;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider
{
    internal sealed class DataRowProxy : IDataRow
    {
        /// <summary>
        /// Position i holds the underlying column for proxy column i; for indices {3, 0}, proxy
        /// column 0 reads column 3 and proxy column 1 reads column 0.
        /// </summary>
        private readonly int[] _indices;
        
        private IDataRow _dataRow;

        public DataRowProxy(int[] indices)
        {
            _indices = indices;
        }

        public void SetDataRow(IDataRow datarow)
        {
            _dataRow = datarow;
        }

        public bool IsCompleted
        {
            get { return _dataRow.IsCompleted; }
        }

        public int Length
        {
            // Counts mapped columns, not the underlying row's columns.
            get { return _indices.Length; }
        }

        public object this[int index]
        {
            get { return _dataRow[getDataRowIndex(index)]; }
        }

        public double? AsNullableDouble(int index)
        {
            return _dataRow.AsNullableDouble(getDataRowIndex(index));
        }

        public decimal? AsNullableDecimal(int index)
        {
            return _dataRow.AsNullableDecimal(getDataRowIndex(index));
        }

        public int? AsNullableInt32(int index)
        {
            return _dataRow.AsNullableInt32(getDataRowIndex(index));
        }

        public uint? AsNullableUInt32(int index)
        {
            return _dataRow.AsNullableUInt32(getDataRowIndex(index));
        }

        public short? AsNullableInt16(int index)
        {
            return _dataRow.AsNullableInt16(getDataRowIndex(index));
        }

        public long? AsNullableInt64(int index)
        {
            return _dataRow.AsNullableInt64(getDataRowIndex(index));
        }

        public ulong? AsNullableUInt64(int index)
        {
            return _dataRow.AsNullableUInt64(getDataRowIndex(index));
        }

        public DateTime? AsNullableUtcTime(int index)
        {
            return _dataRow.AsNullableUtcTime(getDataRowIndex(index));
        }

        public DateTime? AsNullableDate(int index)
        {
            return _dataRow.AsNullableDate(getDataRowIndex(index));
        }

        public DateTime? AsNullableUtcDateTime(int index)
        {
            return _dataRow.AsNullableUtcDateTime(getDataRowIndex(index));
        }

        /// <summary>
        /// Explicitly implemented, so this and AsTimeSpan are reachable only through an IDataRow
        /// reference.
        /// </summary>
        TimeSpan? IDataRow.AsNullableTimeSpan(int index)
        {
            return _dataRow.AsNullableTimeSpan(getDataRowIndex(index));
        }

        public byte AsByte(int index)
        {
            return _dataRow.AsByte(getDataRowIndex(index));
        }

        public short AsInt16(int index)
        {
            return _dataRow.AsInt16(getDataRowIndex(index));
        }

        public int AsInt32(int index)
        {
            return _dataRow.AsInt32(getDataRowIndex(index));
        }

        public long AsInt64(int index)
        {
            return _dataRow.AsInt64(getDataRowIndex(index));
        }

        public double AsDouble(int index)
        {
            return _dataRow.AsDouble(getDataRowIndex(index));
        }

        public decimal AsDecimal(int index)
        {
            return _dataRow.AsDecimal(getDataRowIndex(index));
        }

        public DateTime AsUtcDateTime(int index)
        {
            return _dataRow.AsUtcDateTime(getDataRowIndex(index));
        }

        TimeSpan IDataRow.AsTimeSpan(int index)
        {
            return _dataRow.AsTimeSpan(getDataRowIndex(index));
        }

        public string AsString(int index)
        {
            return _dataRow.AsString(getDataRowIndex(index));
        }

        public bool AsBool(int index)
        {
            return _dataRow.AsBool(getDataRowIndex(index));
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            // With no row set, only the mapping is printed, so ToString works before SetDataRow.
            if (_dataRow == null)
            {
                return new ToStringUtility(GetType())
                    .Append("Indices", _indices)
                    .Append("DataRow", "null")
                    .ToString();
            }

            // Prints every column of the underlying row, including those the proxy does not map; a
            // row holding 5 and 7 renders as |5|7|.
            for (int i = 0; i < _dataRow.Length; ++i)
            {
                sb.AppendFormat("|{0}", _dataRow[i]);
            }

            // The closing bar is added only when something was written, so a zero-length row
            // renders as an empty string.
            if (sb.Length > 0)
            {
                sb.Append("|");
            }

            return new ToStringUtility(GetType())
                .Append("Indices", _indices)
                .Append("DataRow", sb.ToString())
                .ToString();
        }

        private int getDataRowIndex(int virtualIndex)
        {
            // A proxy index outside the array throws IndexOutOfRangeException before the
            // underlying row is touched.
            return _indices[virtualIndex];
        }
    }
}
