/*
 * An in-memory IDataReader that tests fill first and then read like a database reader. The fill
 * calls act on the last result set or append new sets. The reading side keeps a cursor made of a
 * result index and a row index, and reaches the active set through currentResult. Read moves the
 * row cursor within the active set, and NextResult moves to the next set and resets the row
 * cursor. The typed getters such as GetInt32 and GetString go through GetValue, which checks that
 * a row is current.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.Framework.Test.Mocks.MockDataAccess
{
    /// <summary>
    /// In-memory data reader that the data access mock hands out in place of a database reader.
    /// It holds one or more result sets, each with its column names and rows; a new reader starts
    /// with one empty result set, and <see cref="SetColumnNames"/> and <see cref="AddRow"/> fill the
    /// last one.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DataReader : IDataReader
    {
        #region ResultSet class

        /// <summary>
        /// One result set; ColumnNames may stay empty while Rows hold values, and rows are not
        /// checked against the column count.
        /// </summary>
        private sealed class ResultSet
        {
            public string[] ColumnNames = new string[0];
            public readonly List<object[]> Rows = new List<object[]>();
        }

        #endregion ResultSet class

        #region Private fields

        /// <summary>
        /// Starts with one empty set, so the last-set index in the fill methods and index 0 in
        /// currentResult are valid from construction.
        /// </summary>
        private readonly List<ResultSet> _results = new List<ResultSet> { new ResultSet() };
        /// <summary>
        /// Index of the active result set; only NextResult changes it, and it never passes the last
        /// set.
        /// </summary>
        private int _resultIndex;
        /// <summary>
        /// -1 means before the first row; Read parks it at Rows.Count once the set is exhausted,
        /// and GetValue throws at either end.
        /// </summary>
        private int _rowIndex = -1;
        private bool _isClosed;

        #endregion Private fields

        #region Filling

        /// <summary>
        /// Sets the column names of the last result set.
        /// </summary>
        public void SetColumnNames(params string[] names)
        {
            // A null array, as SetColumnNames(null) passes it, becomes an empty list of names.
            _results[_results.Count - 1].ColumnNames = names ?? new string[0];
        }

        /// <summary>
        /// Adds a row to the last result set; the values are in column order.
        /// </summary>
        public void AddRow(params object[] values)
        {
            // AddRow(null) passes a null array, which is stored as a row with one null value
            // rather than dropped.
            _results[_results.Count - 1].Rows.Add(values ?? new object[] { null });
        }

        /// <summary>
        /// Adds a new, empty result set after the existing ones; later rows go into it.
        /// </summary>
        public void AddResult()
        {
            _results.Add(new ResultSet());
        }

        /// <summary>
        /// Adds the result sets of <paramref name="reader"/> after the result sets of this reader.
        /// </summary>
        public void AppendReader(DataReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // The ResultSet objects are shared, not copied, so rows later added to the other
            // reader's last set also show here.
            _results.AddRange(reader._results);
        }

        #endregion Filling

        #region IDataReader Members

        public int Depth
        {
            get { return 0; }
        }

        public bool IsClosed
        {
            get { return _isClosed; }
        }

        public int RecordsAffected
        {
            get { return -1; }
        }

        public void Close()
        {
            // Only IsClosed reads this flag; Dispose ends up here as well.
            _isClosed = true;
        }

        public DataTable GetSchemaTable()
        {
            var table = new DataTable("SchemaTable");
            table.Columns.Add("ColumnName", typeof(string));
            table.Columns.Add("ColumnOrdinal", typeof(int));
            // The schema lists only names and ordinals of the active set; with no names set it is
            // empty even when rows exist.
            for (var i = 0; i < currentResult.ColumnNames.Length; i++)
            {
                table.Rows.Add(currentResult.ColumnNames[i], i);
            }

            return table;
        }

        public bool NextResult()
        {
            // On the last set it returns false and leaves both indexes as they are.
            if (_resultIndex + 1 >= _results.Count)
            {
                return false;
            }

            _resultIndex++;
            // Puts the cursor before the first row of the new set, so the next Read returns that
            // row.
            _rowIndex = -1;
            return true;
        }

        public bool Read()
        {
            if (_rowIndex + 1 >= currentResult.Rows.Count)
            {
                // Example: with two rows, Read moves the index to 0, then 1, then parks it at 2
                // and returns false; later calls keep returning false and GetValue throws.
                _rowIndex = currentResult.Rows.Count;
                return false;
            }

            _rowIndex++;
            return true;
        }

        #endregion IDataReader Members

        #region IDataRecord Members

        public int FieldCount
        {
            get
            {
                var columnCount = currentResult.ColumnNames.Length;
                // Names win when set; otherwise the first row's length is used. Example: no names
                // and a first row of three values give 3; no names and no rows give 0.
                return columnCount > 0 || currentResult.Rows.Count == 0 ? columnCount : currentResult.Rows[0].Length;
            }
        }

        public object this[int i]
        {
            get { return GetValue(i); }
        }

        public object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        public string GetName(int i)
        {
            return currentResult.ColumnNames[i];
        }

        public int GetOrdinal(string name)
        {
            // Matching ignores case and takes the first match, so of two columns named Id and ID
            // the first wins.
            var index = Array.FindIndex(currentResult.ColumnNames, column => string.Equals(column, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                throw new IndexOutOfRangeException(string.Format("Column '{0}' is not found.", name));
            }

            return index;
        }

        public object GetValue(int i)
        {
            // Guards the getters before the first Read and after Read returns false; an i past the
            // row's length fails in the array index instead.
            if (_rowIndex < 0 || _rowIndex >= currentResult.Rows.Count)
            {
                throw new InvalidOperationException("No current row: Read has not been called or returned false.");
            }

            return currentResult.Rows[_rowIndex][i];
        }

        public int GetValues(object[] values)
        {
            // This does no current-row check, so before the first Read the list indexer throws. It
            // copies as many values as both arrays hold: a 5-slot buffer and a 3-value row copy 3
            // and return 3.
            var row = currentResult.Rows[_rowIndex];
            var count = Math.Min(values.Length, row.Length);
            Array.Copy(row, values, count);
            return count;
        }

        public bool IsDBNull(int i)
        {
            var value = GetValue(i);
            // A stored null and DBNull.Value both count as null.
            return value == null || value is DBNull;
        }

        public string GetDataTypeName(int i)
        {
            return GetFieldType(i).Name;
        }

        public Type GetFieldType(int i)
        {
            // The type is that of the first non-null, non-DBNull value in this column across all
            // rows of the active set. A column of only nulls, or a set with no rows, gives object,
            // and GetDataTypeName then returns the CLR name, such as Int32.
            foreach (var row in currentResult.Rows)
            {
                if (row[i] != null && !(row[i] is DBNull))
                {
                    return row[i].GetType();
                }
            }

            return typeof(object);
        }

        public bool GetBoolean(int i)
        {
            // Each typed getter unboxes, so the stored value must be of exactly that type: a boxed
            // int read with GetInt64 throws InvalidCastException.
            return (bool)GetValue(i);
        }

        public byte GetByte(int i)
        {
            return (byte)GetValue(i);
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            var bytes = (byte[])GetValue(i);
            if (buffer == null)
            {
                // A null buffer asks for the full length.
                return bytes.Length;
            }

            // Copies what is left after the offset, up to length: 10 bytes, offset 4 and length 8
            // copy 6; an offset equal to the length copies 0.
            var count = (int)Math.Max(0, Math.Min(length, bytes.Length - fieldOffset));
            Array.Copy(bytes, fieldOffset, buffer, bufferoffset, count);
            return count;
        }

        public char GetChar(int i)
        {
            return (char)GetValue(i);
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            // Goes through GetString, so the stored value must be a string.
            var chars = GetString(i).ToCharArray();
            if (buffer == null)
            {
                return chars.Length;
            }

            var count = (int)Math.Max(0, Math.Min(length, chars.Length - fieldoffset));
            Array.Copy(chars, fieldoffset, buffer, bufferoffset, count);
            return count;
        }

        public Guid GetGuid(int i)
        {
            return (Guid)GetValue(i);
        }

        public short GetInt16(int i)
        {
            return (short)GetValue(i);
        }

        public int GetInt32(int i)
        {
            return (int)GetValue(i);
        }

        public long GetInt64(int i)
        {
            return (long)GetValue(i);
        }

        public float GetFloat(int i)
        {
            return (float)GetValue(i);
        }

        public double GetDouble(int i)
        {
            return (double)GetValue(i);
        }

        public string GetString(int i)
        {
            return (string)GetValue(i);
        }

        public decimal GetDecimal(int i)
        {
            return (decimal)GetValue(i);
        }

        public DateTime GetDateTime(int i)
        {
            return (DateTime)GetValue(i);
        }

        public IDataReader GetData(int i)
        {
            throw new NotSupportedException("Nested readers are not supported.");
        }

        #endregion IDataRecord Members

        #region IDisposable Members

        public void Dispose()
        {
            Close();
        }

        #endregion IDisposable Members

        private ResultSet currentResult
        {
            // Always a valid index, since _resultIndex starts at 0 and NextResult stays inside the
            // list; sets that AddResult adds later are reached through NextResult.
            get { return _results[_resultIndex]; }
        }
    }
}
