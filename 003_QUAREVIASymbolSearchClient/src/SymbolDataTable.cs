/*
 * DataTable whose rows are created as SymbolDataRow: NewRowFromBuilder builds them and GetRowType
 * reports their type. The constants name the columns that SymbolDataRow and ResultSortingManager
 * look up; this class adds no columns itself.
 */
using System;
using System.Data;

namespace QUAREVIA.SymbolSearch.Client
{
	internal sealed class SymbolDataTable : DataTable
	{
	    public const string QUAREVIA_SYMBOL_NAME_COLUMN_NAME = "QUAREVIASymbolName";
	    public const string EXCHANGE_SYMBOL_NAME_COLUMN_NAME = "ExchangeSymbolName";
	    public const string DESCRIPTION_COLUMN_NAME = "Description";
	    public const string EXTENDED_DESCRIPTION_COLUMN_NAME = "ExtendedDescription";
	    public const string EXCHANGE_NAME_COLUMN_NAME = "ExchangeName";
	    public const string EXCHANGE_KEY_COLUMN_NAME = "ExchangeKey";
	    public const string EXCHANGE_TYPE_COLUMN_NAME = "ExchangeType";
	    public const string CSPEC_TYPE_COLUMN_NAME = "CSpecType";
	    public const string VOLUME_COLUMN_NAME = "Volume";

		protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
		{
			return new SymbolDataRow(builder);
		}

		protected override Type GetRowType()
		{
			return typeof(SymbolDataRow);
		}

		public SymbolDataRow NewSymbolDataRow()
		{
			// The cast holds because NewRowFromBuilder always builds a SymbolDataRow.
			return (SymbolDataRow)NewRow();
		}
	}
}
