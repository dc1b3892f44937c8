using System;
using System.Data;

namespace QUAREVIA.Market.UI.ActiveRfq
{
	public partial class RfqDataSet
	{
		/// <summary>
		/// The RFQ table. Id numbers the rows in the order they are added; Expiration is in UTC,
		/// DateTime.MinValue for an RFQ without expiry; Side holds an <see cref="RfqSide"/> value.
		/// </summary>
		public class RfqListDataTable : DataTable
		{
			private readonly DataColumn _columnId;
			private readonly DataColumn _columnDisplaySize;
			private readonly DataColumn _columnSymbol;
			private readonly DataColumn _columnExpiration;
			private readonly DataColumn _columnSide;

			public RfqListDataTable()
			{
				TableName = "RfqList";
				_columnId = new DataColumn("Id", typeof(long));
				_columnId.AutoIncrement = true;
				_columnId.AllowDBNull = false;
				_columnId.Unique = true;
				_columnDisplaySize = new DataColumn("DisplaySize", typeof(string));
				_columnSymbol = new DataColumn("Symbol", typeof(string));
				_columnExpiration = new DataColumn("Expiration", typeof(DateTime));
				_columnSide = new DataColumn("Side", typeof(int));
				Columns.AddRange(new[] { _columnId, _columnDisplaySize, _columnSymbol, _columnExpiration, _columnSide });
				PrimaryKey = new[] { _columnId };
			}

			internal DataColumn IdColumn
			{
				get { return _columnId; }
			}

			internal DataColumn ExpirationColumn
			{
				get { return _columnExpiration; }
			}

			internal DataColumn SideColumn
			{
				get { return _columnSide; }
			}

			protected override Type GetRowType()
			{
				return typeof(RfqListRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new RfqListRow(builder);
			}
		}
	}
}
