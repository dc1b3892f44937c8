using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Market.Domain.Data;
using OrderSide = QUAREVIA.Market.Domain.Data.OrderSide;
using OrderSpeculationType = QUAREVIA.Monitor.Domain.Data.OrderSpeculationType;
using OrderFillEffect = QUAREVIA.Monitor.Domain.Data.OrderFillEffect;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	/// <summary>
	/// A common logic for the Trading Instruments list and the DOM.
	/// </summary>
	public interface ITradingSupervisor : IArchiveSerializable, IDisposable
	{
		#region Symbols management

		/// <summary>
		/// Adds a new symbol id to model and prepares trading outputs.
		/// </summary>
		/// <param name="symbolId">The new symbol id.</param>
		void AddSymbol(SymbolId symbolId);

		/// <summary>
		/// Removes a symbol id from model and disposes corresponding trading outputs.
		/// </summary>
		/// <param name="symbolId">The symbol id to be removed.</param>
		void RemoveSymbol(SymbolId symbolId);

		/// <summary>
		/// Unlike AddSymbol and RemoveSymbol, this keeps the symbol entry and replaces it.
		/// isNewSymbolEntered separates a symbol entered by the user from other replacements.
		/// </summary>
		void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered);

		#endregion

		#region Trading entity management

		/// <summary>
		/// Registers a new trading entity that can be used to take/provide a trading output.
		/// </summary>
		/// <param name="tradingEntityType">The type of trading entity</param>
		/// <returns>A representation of a new trading entity.</returns>
		TradingEntityId AddTradingEntity(TradingEntityType tradingEntityType);

		/// <summary>
		/// Deregister the trading entity specified by its trading entity id.
		/// </summary>
		/// <param name="tradingEntityId">The trading entity id to deregister.</param>
		void RemoveTradingEntity(TradingEntityId tradingEntityId);

		/// <summary>
		/// Synchronizes TradingOutputCount.
		/// It is required for better performance.
		/// </summary>
		void SynchronizeOutputsCount(SymbolId symbolId);

		/// <summary>
		/// Returns specified TradingOutput.
		/// </summary>
		/// <typeparam name="T">Type of the trading output (e.g. IOrderSizeOutput).</typeparam>
		/// <param name="tradingEntityId">An object that uniquely represents the trading entity.</param>
		/// <param name="symbolId">Identifier of the symbol.</param>
		/// <param name="distance">The distance to the current price.</param>
		/// <returns>The needed trading output or null.</returns>
		T GetTradingOutput<T>(TradingEntityId tradingEntityId, SymbolId symbolId, int distance) where T : class;

		/// <summary>
		/// The output of the distance where BuyStop or SellStop orders were suppressed because
		/// there were opposite BuyLimit or SellLimit orders in the range of visibility at the same time
		/// </summary>
		IOrderTypeSuppressionDistanceOutput GetOrderTypeSuppressionDistanceOutput(SymbolId symbolId);

		/// <summary>
		/// The interface of price calculator
		/// </summary>
		/// <param name="symbolId"> id of symbol to be used </param>
		/// <param name="priceType"> priceType which to get </param>
		/// <returns> an instance of IContractCustomPriceCalculator </returns>
		IContractCustomPriceCalculator GetPriceCalculator(SymbolId symbolId, PriceType priceType);

		/// <summary>
		/// The interface of volume calculator
		/// </summary>
		/// <param name="symbolId"> id of symbol to be used </param>
		/// <param name="priceType"> priceType for which to calculate the volumes</param>
		/// <returns> an instance of IVolumeCalculator </returns>
		IVolumeCalculator GetVolumeCalculator(SymbolId symbolId, PriceType priceType);

		/// <summary>
		/// Returns type of the trading entity, e.g. normal, iceberg, what-if, etc.
		/// </summary>
		TradingEntityType GetTradingEntityType(TradingEntityId tradingEntityId);

		/// <summary>
		/// Gets a volume provider to be used to know market volumes.
		/// </summary>
		IMonitorVolumeProvider VolumeProvider { get; }

		/// <summary>
		/// Filters from this factory produce the OrderFilteringResult for each ladder row.
		/// </summary>
		OrderNotificationManager.IOrderFilterFactory OrderFilterFactory { get; }

		/// <summary>
		/// Must be called by tunnel when trading columns are enabled or disabled.
		/// </summary>
		void OnTradingEnablementChanged();

		/// <summary>
		/// Must be called by tunnel when trading account is changed.
		/// </summary>
		void OnTradingAccountChanged();

		/// <summary>
		/// Ids registered through AddTradingEntity and not yet removed through RemoveTradingEntity.
		/// </summary>
		ICollection<TradingEntityId> GetTradingEntityIds();

		#endregion

		#region Order Service Adapter

		/// <summary>
		/// Gets orderPlacementInfo for the QUAREVIA order placement   
		/// </summary>
		/// <param name="symbolId"> SymbolId to get instrument </param>
		/// <param name="orderInfo"> orderInfo to pass </param>
		/// <param name="distance"> price distance to pass </param>
		OrderPlacementData GetOrderPlacementData(SymbolId symbolId, PlaceDefaultOrderInfo orderInfo, int distance);

		#endregion

		#region Specific Models methods

		/// <summary>
		/// Gets a PlaceDefaultOrderInfo with correct QUAREVIA OrderType for the sweep
		/// </summary>
		/// <param name="symbolId"> order symbol id </param>
		/// <param name="distance"> order distance </param>
		/// <param name="placeOrderInfo"> order info used to create default order </param>
		PlaceDefaultOrderInfo GetSweepLimitPlaceDefaultOrderInfo(SymbolId symbolId, int distance, PlaceOrderInfo placeOrderInfo);

		#endregion

		#region Order placement

		/// <summary>
		/// Sends a market order to the trading service.
		/// </summary>
		/// <param name="tradingEntityId">An object that uniquely represents the trading entity.</param>
		/// <param name="symbolId">The symbol for which order should be placed.</param>
		/// <param name="useSecondDefaultOrderSize">A flag indicating whether to use second default order size.</param>
		void PlaceMarketOrder(TradingEntityId tradingEntityId, SymbolId symbolId, bool useSecondDefaultOrderSize);

		/// <summary>
		/// Places the order described by placeOrderInfo at the ladder row given by distance. Build
		/// the info first with one of the GetPlaceDefaultOrderInfo overloads.
		/// </summary>
		void PlaceDefaultOrder(PlaceDefaultOrderInfo placeOrderInfo, SymbolId symbolId, int distance);

		/// <summary>
		/// Builds the per-entity, per-side order information that both GetPlaceDefaultOrderInfo
		/// overloads take as input.
		/// </summary>
		PlaceOrderInfo GetPlaceOrderInfo(TradingEntityId tradingEntityId, SymbolId symbolId, OrderSideMode orderSideMode);
		/// <summary>
		/// Resolves the order from the ladder row at distance.
		/// </summary>
		PlaceDefaultOrderInfo GetPlaceDefaultOrderInfo(SymbolId symbolId, PlaceOrderInfo placeOrderInfo, int distance);
		/// <summary>
		/// Takes an explicit order type and no distance. The flag selects the second default order
		/// size, as in PlaceMarketOrder.
		/// </summary>
		PlaceDefaultOrderInfo GetPlaceDefaultOrderInfo(DefaultOrderType orderType, SymbolId symbolId, PlaceOrderInfo placeOrderInfo, bool useSecondDefaultOrderSize);

		#region Order management

		/// <summary>
		/// Retrieves a collection of working orders for the given <see cref="SymbolId"/> at the specified distance from QUAREVIA.Market.Service.
		/// </summary>
		/// <param name="tradingEntityId">The working orders will reference this trading entity id in its trading entity list.</param>
		/// <param name="symbolId">The working orders will be retrieved for this symbol id instance.</param>
		/// <param name="distance">The delivery month distance to the front month contract.</param>
		/// <returns>A collection of working orders.</returns>
		ReadOnlyCollection<IOrderState> GetOrderStates(TradingEntityId tradingEntityId, SymbolId symbolId, int distance);

		/// <summary>
		/// Kept separate from GetOrderStates so that inside-market rows can use their own
		/// filtering.
		/// </summary>
		ReadOnlyCollection<IOrderState> GetInsideMarketOrderStates(TradingEntityId tradingEntityId, SymbolId symbolId, int distance);

		/// <summary>
		/// Tries to get order states if it is possible.
		/// </summary>
		ReadOnlyCollection<IOrderState> TryGetOrderStates(TradingEntityId tradingEntityId, SymbolId symbolId, int distance);

		/// <summary>
		/// Tries to get recently created by QUAREVIA Trader order state if it is possible.
		/// </summary>
		IOrderState TryGetNewestOrderState(TradingEntityId tradingEntityId, SymbolId symbolId, int distance);

		/// <summary>
		/// newPrice and newSize are nullable, so one change may carry only one of them.
		/// orderModificationType records the user gesture that caused the change.
		/// </summary>
		void ModifyOrder(SymbolId symbolId, IOrderState order, double? newPrice, decimal? newSize, OrderModificationType orderModificationType);

		/// <summary>
		/// Cancels by trading entity and ladder row rather than by a given order.
		/// </summary>
		void CancelOrder(TradingEntityId tradingEntityId, SymbolId symbolId, int distance, OrderCancellationType orderCancellationType);

		/// <summary>
		/// Cancels one known order. The gesture is recorded the same way as in ModifyOrder.
		/// </summary>
		void CancelOrder(SymbolId symbolId, IOrderState order, OrderCancellationType orderCancellationType);

		/// <summary>
		/// Gets an order size by a symbol with correct order side.
		/// </summary>
		/// <param name="symbolId">The symbol for which order size is retrieved.</param>
		/// <param name="orderSide"> Order Side to indentify what OrderSize to retrieve.</param>
		/// <returns>An order size associated with a symbol.</returns>
		decimal GetOrderSize(SymbolId symbolId, OrderSide orderSide);

		/// <summary>
		/// Takes the size as the text currently shown in the cell rather than as a stored number.
		/// increaseDistance is the number of steps to move it by.
		/// </summary>
		string IncrementAndFormatOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId, string currentOrderSizeText, int increaseDistance);

		/// <summary>
		/// Sets an order size for a trading entity and symbol and provides changed order size
		/// as a trading output.
		/// </summary>
		/// <param name="tradingEntityId">The tarding entity by which order size should be set.</param>
		/// <param name="symbolId">The symbol by which order size should be set</param>
		/// <param name="orderSizeText">The text representation of order size that will be set by the symbol.</param>
		/// <returns>"true" if order size is set successfully</returns>
		bool SetOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId, string orderSizeText);

		/// <summary>
		/// Sets order size to a default value, previously retrieved with GetDefaultOrderSize.
		/// This operation is called when a user pressed the ESC key after editing the cell value.
		/// </summary>
		/// <param name="symbolId">The symbol by which order size should be set</param>
		void ResetOrderSize(SymbolId symbolId);

		void SetOrderSpeculationType(SymbolId symbolId, OrderSpeculationType orderSpeculationType);

		/// <summary>
		/// Only the values returned here should be passed to SetOrderFillEffect for the same
		/// symbol.
		/// </summary>
		IEnumerable<OrderFillEffect> GetAvailableOrderFillEffectValues(SymbolId symbolId);

		void SetOrderFillEffect(SymbolId symbolId, OrderFillEffect fillEffect);
		/// <summary>
		/// Overload scoped to one trading entity. ResetOrderSize(SymbolId) resets by symbol only.
		/// </summary>
		void ResetOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId);

		/// <summary>
		/// Gets a default order size.
		/// </summary>
		/// <param name="symbolId">The symbol for which order size is retrieved.</param>
		/// <returns>An order size associated with a symbol.</returns>
		decimal GetDefaultOrderSize(SymbolId symbolId);

		/// <summary>
		/// Takes no symbol, so it is not scoped to a single symbol.
		/// </summary>
		void UpdateDefaultOrderSize();

		/// <summary>
		/// Moves the order size of this entity and symbol to its next custom size.
		/// </summary>
		void SetNextCustomOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId);

		#endregion

		#endregion

		#region Price management

		/// <summary>
		/// Sets custom price for a symbol.
		/// </summary>
		/// <parameter name="priceType">price type</parameter>
		/// <parameter name="symbolId">instrument symbol id</parameter>
		/// <parameter name="value">input value</parameter>
		bool SetCustomPrice(PriceType priceType, SymbolId symbolId, string value);

		/// <summary>
		/// Processes price editing and switch Custom and Market price correspondingly 
		/// </summary>
		/// <param name="priceType">Price type to process</param>
		/// <param name="symbolId">Symbol id, that provides price</param>
		/// <param name="newPriceAsString">Price value in string format</param>
		void ProcessCustomPriceEditing(PriceType priceType, SymbolId symbolId, string newPriceAsString);

		/// <summary>
		/// Returns the price priceDeltaInDistanceSteps ladder steps away from currentDecimalPrice.
		/// For example, a delta of 0 refers to the current price itself. currentDecimalPrice may be
		/// null.
		/// </summary>
		CustomPriceData GetPriceAtDistanceFromCurrent(SymbolId symbolId, PriceType priceType, double? currentDecimalPrice, int priceDeltaInDistanceSteps);

		/// <summary>
		/// Resets custom price for a symbol.
		/// </summary>
		/// <param name="priceType">The specific price type.</param>
		/// <param name="symbolId">The symbol with custom prices.</param>
		void ResetCustomPrice(PriceType priceType, SymbolId symbolId);

		/// <summary>
		/// Resets custom price for all symbols.
		/// </summary>
		void ResetCustomPrices();

		#endregion

		#region Settings

		/// <summary>
		/// Call after the DOM compression mode of the symbol changes. Compression affects which
		/// price each distance maps to.
		/// </summary>
		void ProcessDomCompressionModeChange(SymbolId symbolId);

		#endregion

		#region Services

		/// <summary>
		/// Liquidates positions at established market price.
		/// </summary>
		/// <param name="symbolId">Used to retrieve an instrument.</param>
		void LiquidatePosition(SymbolId symbolId);

		/// <summary>
		/// Like LiquidatePosition, this acts on the symbol's whole position rather than on a ladder
		/// row.
		/// </summary>
		void ReversePosition(SymbolId symbolId);

		bool IsOrderTypeInverted(SymbolId symbolId);

		/// <summary>
		/// Check before placing an order. The answer can differ by order side and ladder distance,
		/// not only by symbol.
		/// </summary>
		bool CanTrade(SymbolId symbolId, OrderSide orderSide, int distance);

		#endregion

		#region Properties
		/// <summary>
		/// Occurs when data inside TradingSupervisor is changed and there is a need to update 
		/// TradingSupervisorPropertiesWindow
		/// </summary>
		event EventHandler<EventArgs> ModelDataChanged;

		/// <summary>
		/// Global mode. SpecificButtonNameMode takes over from it for its one symbol.
		/// </summary>
		ButtonNameMode ButtonNameMode { get; set; }

		SpecificButtonNameMode SpecificButtonNameMode { get; set; }

		/// <summary>
		/// When true, working orders are gathered for all accounts rather than only for the
		/// selected one.
		/// </summary>
		bool WorkingOrdersForAllAccountsMode { get; set; }

		#endregion

		/// <summary>
		/// Notifications from the hosting layer. Call each one when the matching state changes.
		/// </summary>
		void OnTradingConnectionStatusChanged();
		/// <summary>
		/// False means no instrument enablement notifications have been received.
		/// </summary>
		void OnInstrumentEnablementReceived(bool instrumentEnablementNotificationsReceived);
		void OnContractRootSettingsReceived();

		#region Level2
		/// <summary>
		/// Level 2 request settings.
		/// </summary>
		void SetToRequestImpliedVolume(bool toRequestImpliedVolume);

		void SetToRequestTradeStatus(bool requestTradeStatus);

		void SendRfqRequest(SymbolId symbolId);
		void OnEnablementChanged();
		void OnTradingPreferencesChanged();
		#endregion
	} // interface ITradingSupervisor
}
