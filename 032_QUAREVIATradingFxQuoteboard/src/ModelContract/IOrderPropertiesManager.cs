/*
 * Per-symbol contract for order options, in three groups. GetAvailable methods list the choices
 * for a symbol, the GetPreferred methods and GetExtendedOrderSide return the current choice, and
 * the Set methods change it. Order parameters, duration and fill policy, mode, speculation type,
 * fill effect and extended order side each follow this pattern.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Trading.FxQuoteboard.Domain;

using System.Collections.Generic;

namespace QUAREVIA.Trading.FxQuoteboard.ModelContract
{
	internal interface IOrderPropertiesManager
	{
		IEnumerable<OrderParameters> GetAvailableLimitOrderParameters(SymbolId symbolId);
		IEnumerable<OrderParameters> GetAvailableStopOrderParameters(SymbolId symbolId);
		IEnumerable<OrderDurationAndFillPolicy> GetAvailableOrderDurationAndFillPolicies(SymbolId symbolId);
		IEnumerable<OrderMode> GetAvailableOrderModes(SymbolId symbolId);
		IEnumerable<OrderSpeculationType> GetAvailableOrderSpeculationTypes(SymbolId symbolId);
		IEnumerable<OrderFillEffect> GetAvailableOrderFillEffects(SymbolId symbolId);
		IEnumerable<ExtendedOrderSide> GetAvailableExtendedOrderSides(SymbolId symbolId);

		OrderParameters GetPreferredLimitOrderParameters(SymbolId symbolId);
		OrderParameters GetPreferredStopOrderParameters(SymbolId symbolId);
		OrderDurationAndFillPolicy GetPreferredOrderDurationAndFillPolicy(SymbolId symbolId);
		OrderMode GetPreferredOrderMode(SymbolId symbolId);
		OrderSpeculationType GetPreferredOrderSpeculationType(SymbolId symbolId);
		OrderFillEffect GetPreferredOrderFillEffect(SymbolId symbolId);
		/// <summary>
		/// Has no Preferred prefix; its setter is SetExtendedOrderSide.
		/// </summary>
		ExtendedOrderSide GetExtendedOrderSide(SymbolId symbolId);

		/// <summary>
		/// One setter serves both limit and stop parameters, while the getters are split into limit
		/// and stop.
		/// </summary>
		void SetPreferredOrderParameters(SymbolId symbolId, OrderParameters orderParameters);
		void SetPreferredOrderDurationAndFillPolicy(SymbolId symbolId, OrderDurationAndFillPolicy orderDurationAndFillPolicy);
		void SetPreferredOrderMode(SymbolId symbolId, OrderMode orderMode);
		void SetPreferredOrderSpeculationType(SymbolId symbolId, OrderSpeculationType orderSpeculationType);
		void SetPreferredOrderFillEffect(SymbolId symbolId, OrderFillEffect orderFillEffect);
		void SetExtendedOrderSide(SymbolId symbolId, ExtendedOrderSide extendedOrderSide);

		/// <summary>
		/// Tests one duration and fill policy against the symbol's preferred order instead of
		/// listing every option.
		/// </summary>
		bool IsDurationAvailableForPreferredOrder(SymbolId symbolId, OrderDurationAndFillPolicy orderDurationAndFillPolicy);
	}
}
