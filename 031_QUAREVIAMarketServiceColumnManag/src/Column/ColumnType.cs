namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	// Do not change any existing values of this enum in order to support backward compatibility of the test framework.
	// Feel free to append new values if necessary.
	#region ColumnType

	public enum ColumnType : byte
	{
		/// <summary>
		/// Written to archives as a single byte by ColumnTypeId. An unknown byte fails
		/// deserialization.
		/// </summary>
		DataLabelColumn = 0,
		TradingColumn = 1,
		UserValueColumn = 2,
		OrderColumn = 3,
		/// <summary>Intraday chart column; used by 060's ColumnEnablementProvider.</summary>
		INTRADAY_CHART = 6
	}

	#endregion
}
