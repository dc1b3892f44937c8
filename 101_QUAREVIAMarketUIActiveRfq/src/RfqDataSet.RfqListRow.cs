/*
 * Typed row of the RFQ table: each property reads its column through the owning table's column
 * accessors and casts the stored object, so a DBNull value throws InvalidCastException.
 */
using System;
using System.Data;

namespace QUAREVIA.Market.UI.ActiveRfq
{
	public partial class RfqDataSet
	{
		/// <summary>
		/// An RFQ in the RFQ table.
		/// </summary>
		public class RfqListRow : DataRow
		{
			private readonly RfqListDataTable _tableRfqList;

			internal RfqListRow(DataRowBuilder builder)
				: base(builder)
			{
				// The cast holds because RfqListDataTable builds its rows as this type.
				_tableRfqList = (RfqListDataTable)Table;
			}

			public long Id
			{
				get { return (long)this[_tableRfqList.IdColumn]; }
			}

			public DateTime Expiration
			{
				get { return (DateTime)this[_tableRfqList.ExpirationColumn]; }
			}

			public int Side
			{
				get { return (int)this[_tableRfqList.SideColumn]; }
			}
		}
	}
}
