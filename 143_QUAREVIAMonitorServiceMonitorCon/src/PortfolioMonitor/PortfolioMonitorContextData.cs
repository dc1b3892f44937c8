/*
 * Extends MonitorContextData with a row's optional distance and its trading-entity, label and
 * user-value ids. Each has a Has flag that is a null test or a HasValue test.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
	internal sealed class PortfolioMonitorContextData : MonitorContextData
	{
		public int? Distance;
		public TradingEntityId TradingEntityId;
		public LabelId LabelId;
		public UserValueEntityId UserValueEntityId;

		public bool HasTradingInfo
		{
			get { return TradingEntityId != null; }
		}

		public bool HasLabelInfo
		{
			get { return LabelId != null; }
		}

		public bool HasUserValueInfo
		{
			get { return UserValueEntityId != null; }
		}

		public bool HasDistance
		{
			get
			{
				return Distance.HasValue;
			}
		}

		/// <summary>
		/// Lists the label, trading entity, distance and base text; UserValueEntityId is not
		/// included.
		/// </summary>
		public override string ToString()
		{
			var stringUtility = new ToStringUtility(typeof(PortfolioMonitorContextData));
			return stringUtility.Append("LabelId", LabelId)
				.Append("TradingEntityId", TradingEntityId)
				.Append("Distance", Distance)
				.Append("Base", base.ToString())
				.ToString();
		}
	}
}
