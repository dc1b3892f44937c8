/*
 * Model-side contract keyed by SymbolId. Symbols are added, replaced, removed and enumerated, and
 * each id then gives access to bid, ask and auxiliary price outputs, order size data and order
 * actions. It is also archive-serializable and releasable, and takes trading connection,
 * enablement, account, preferences and contract-root notifications through its On methods.
 */
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.FxQuoteboard.Domain;

using System.Collections.Generic;

namespace QUAREVIA.Trading.FxQuoteboard.ModelContract
{
	internal interface IFxQuoteboardSupervisor : IArchiveSerializable, IReleasable
	{
		/// <summary>
		/// Returns the id that every later per-symbol call on this contract takes.
		/// </summary>
		SymbolId AddSymbol(SymbolSpecification symbolSpecification);
		void RemoveSymbol(SymbolId symbolId);
		void ReplaceSymbol(SymbolId symbolId, SymbolSpecification symbolSpecification);
		IEnumerable<SymbolId> GetSymbolIds();
		SymbolSpecification GetSymbolSpecification(SymbolId symbolId);
		/// <summary>
		/// Each output gives both the value and its ValueRequestState, so a caller reads them
		/// together.
		/// </summary>
		IFxQuoteboardOutput<PriceData> GetBidPriceOutput(SymbolId symbolId);
		IFxQuoteboardOutput<PriceData> GetAskPriceOutput(SymbolId symbolId);
		IFxQuoteboardOutput<AuxiliaryPriceData> GetAuxiliaryPriceOutput(SymbolId symbolId);
		OrderSizeData GetOrderSizeData(SymbolId symbolId);
		IOrderPropertiesManager GetOrderPropertiesManager();

		bool HasRequestsInProgress { get; }

		bool IsTradingAllowed(SymbolId symbolId);
		void IncreaseCustomPriceDistance(SymbolId symbolId);
		void DecreaseCustomPriceDistance(SymbolId symbolId);
		void SetCustomPrice(SymbolId symbolId, double price);
		void SwitchToMarketPrice(SymbolId symbolId);
		/// <summary>
		/// Takes two sizes: the order size and the iceberg visible part.
		/// </summary>
		void SetOrderSize(SymbolId symbolId, decimal orderSize, decimal icebergVisibleOrderSize);
		void ResetOrderSizeToDefault(SymbolId symbolId);
		void PlaceOrder(SymbolId symbolId, OrderSide orderSide, OrderPlacementAction orderPlacementAction);
		void UpdateNetChangeValueType(NetChangeValueType netChangeValueType);
		void OnTradingConnectionStatusChanged();
		void OnTradingEnablementChanged();
		void OnTradingAccountChanged();
		void OnTradingPreferencesChanged();
		void OnContractRootSettingsChanged();
	}
}
