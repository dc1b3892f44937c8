/*
 * Per-root-symbol settings: the position tracking type, the open/close type, and three flags for
 * order speculation type, short-sale tagging and locate id.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class ContractRootSettings
	{
		public ContractRootSettings(string rootSymbol, PositionTrackingType positionTrackingType,
			OpenCloseType openCloseType, bool isOrderSpeculationTypeRequired,
			bool isOrderShortSaleTaggingAllowed, bool isOrderLocateIdAllowed)
		{
			// The root symbol is the only argument that is checked; a null or empty value is
			// rejected here, while the enum and flag arguments are stored as given.
			RootSymbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(rootSymbol, nameof(rootSymbol));
			PositionTrackingType = positionTrackingType;
			OpenCloseType = openCloseType;
			IsOrderSpeculationTypeRequired = isOrderSpeculationTypeRequired;
			IsOrderShortSaleTaggingAllowed = isOrderShortSaleTaggingAllowed;
			IsOrderLocateIdAllowed = isOrderLocateIdAllowed;
		}

		public string RootSymbol { get; private set; }

		public PositionTrackingType PositionTrackingType { get; private set; }

		public OpenCloseType OpenCloseType { get; private set; }

		public bool IsOrderSpeculationTypeRequired { get; private set; }

		public bool IsOrderShortSaleTaggingAllowed { get; private set; }

		public bool IsOrderLocateIdAllowed { get; private set; }
	}
}
