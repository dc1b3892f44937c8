/*
 * Typed row of SymbolDataTable that exposes its columns as properties. The string properties and
 * Volume read through getObjectValue, which returns null for a column the table lacks.
 * string.Concat then turns null or DBNull into an empty string, so the string properties never
 * return null.
 */
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.SymbolSearch.Client
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal sealed class SymbolDataRow : DataRow
	{
		internal SymbolDataRow(DataRowBuilder builder)
			: base(builder)
		{}

		public string QuareviaSymbolName
		{
			get
			{
				return string.Concat(getObjectValue(SymbolDataTable.QUAREVIA_SYMBOL_NAME_COLUMN_NAME));
			}
		}

		public string ExtendedDescription
		{
			get
			{
				return string.Concat(getObjectValue(SymbolDataTable.EXTENDED_DESCRIPTION_COLUMN_NAME));
			}
		}

		public string ExchangeName
		{
			get
			{
				return string.Concat(getObjectValue(SymbolDataTable.EXCHANGE_NAME_COLUMN_NAME));
			}
		}

		public string ExchangeSymbolName
		{
			get
			{
				return string.Concat(getObjectValue(SymbolDataTable.EXCHANGE_SYMBOL_NAME_COLUMN_NAME));
			}
		}

		public string CSpecType
		{
			get
			{
				return string.Concat(getObjectValue(SymbolDataTable.CSPEC_TYPE_COLUMN_NAME));
			}
		}

		/// <summary>
		/// Volume is returned unconverted and may be null for a missing column or DBNull for an
		/// empty cell.
		/// </summary>
		public object Volume
		{
			get
			{
				return getObjectValue(SymbolDataTable.VOLUME_COLUMN_NAME);
			}
		}

		public SymbolSearchClientExchangeType ExchangeType
		{
			get
			{
				// Unlike the other properties, this one reads the column directly and unboxes the
				// value, so the column must exist and hold a SymbolSearchClientExchangeType; a
				// DBNull cell throws InvalidCastException.
				return getValue<SymbolSearchClientExchangeType>(SymbolDataTable.EXCHANGE_TYPE_COLUMN_NAME);
			}
			set
			{
				setValue(SymbolDataTable.EXCHANGE_TYPE_COLUMN_NAME, value);
			}
		}

		private T getValue<T>(string columnName)
			where T : struct
		{
			return (T)this[columnName];
		}

		private void setValue<T>(string columnName, T value)
			where T : struct
		{
			this[columnName] = value;
		}

		private object getObjectValue(string columnName)
		{
			return Table.Columns.Contains(columnName) ? this[columnName] : null;
		}
	}
}
