using System;
using System.Data;

namespace QUAREVIA.Market.UI.ActiveRfq
{
	/// <summary>
	/// The data set behind the active RFQ list: one table of RFQs.
	/// </summary>
	public partial class RfqDataSet : DataSet
	{
		private readonly RfqListDataTable _tableRfqList;

		public RfqDataSet()
		{
			DataSetName = "RfqDataSet";
			_tableRfqList = new RfqListDataTable();
			Tables.Add(_tableRfqList);
		}

		/// <summary>
		/// The RFQs shown by the list, bound by its binding source as data member "RfqList".
		/// </summary>
		public RfqListDataTable RfqList
		{
			get { return _tableRfqList; }
		}
	}
}
