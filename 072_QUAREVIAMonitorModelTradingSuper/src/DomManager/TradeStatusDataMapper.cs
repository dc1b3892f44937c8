/*
 * Turns the first value of a data row into a TradeStatus through the CDP utility, and uses the
 * default TradeStatus as the empty value.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Market.Service.LabelComponents;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.DomManager
{
	internal sealed class TradeStatusDataMapper: IDataMapper<TradeStatus>
	{
		public const string TRADE_STATUS_LABEL = "TradeStatus";

		public TradeStatus Empty
		{
			get { return default(TradeStatus); }
		}

		public TradeStatus Create(IDataRow dataRow)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");
			// A null row fails verification; only column 0 is read.
			return CdpTradeStatusUtility.GetTradeStatus(dataRow.AsNullableDouble(0));
		}
	}
}
