using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisor.VolumeCalculatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using OrderSide = QUAREVIA.Market.Domain.Data.OrderSide;
using OrderSpeculationType = QUAREVIA.Monitor.Domain.Data.OrderSpeculationType;
using OrderFillEffect = QUAREVIA.Monitor.Domain.Data.OrderFillEffect;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderRoutingManager
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	/// <summary>
	/// An implementation of the <see cref="IOrderRoutingManager"/> interface.
	/// </summary>
	internal sealed class OrderRoutingManager : IOrderRoutingManager, IDisposable
	{
		#region Constructors [Public]

		/// <summary>
		/// OrderRoutingManager constructor.
		/// </summary>
		/// <param name="tradingEnablementsHolder"><see cref="ITradingEnablementsHolder"/> instance.</param>
		/// <param name="priceCalculatorManager"><see cref="IPriceCalculatorManager"/> instance.</param>
		/// <param name="volumeCalculatorManager"><see cref="IVolumeCalculatorManager"/> instance.</param>
		/// <param name="volumeProvider"><see cref="IMonitorVolumeProvider"/> instance.</param>
		/// <param name="orderManagementProvider"><see cref="IOrderManagementProvider"/> instance.</param>
		/// <param name="symbolSupervisor"><see cref="ISymbolSupervisor"/> instance.</param>
		/// <param name="tradingPreferencesProvider"><see cref="ITradingPreferencesProvider"/> instance.</param>
		/// <param name="ordPosTrkUtility"><see cref="IOrdPosTrkUtility"/> instance.</param>
		/// <param name="aggregatingPositionProvider"><see cref="IAggregatingPositionProvider"/> instance.</param>
		/// <param name="contractRootSettingsProvider"><see cref="IContractRootSettingsProvider"/> instance.</param>
		public OrderRoutingManager(ITradingEnablementsHolder tradingEnablementsHolder, IPriceCalculatorManager priceCalculatorManager, IVolumeCalculatorManager volumeCalculatorManager, IMonitorVolumeProvider volumeProvider, IOrderManagementProvider orderManagementProvider, ISymbolSupervisor symbolSupervisor, ITradingPreferencesProvider tradingPreferencesProvider, IOrdPosTrkUtility ordPosTrkUtility, IAggregatingPositionProvider aggregatingPositionProvider, IContractRootSettingsProvider contractRootSettingsProvider)
		{
			_tradingEnablementsHolder = tradingEnablementsHolder.EnsureArgumentNotNull("tradingEnablementsHolder");
			_priceCalculatorManager = priceCalculatorManager.EnsureArgumentNotNull("priceCalculatorManager");
			_volumeCalculatorManager = volumeCalculatorManager.EnsureArgumentNotNull("volumeCalculatorManager");
			_volumeProvider = volumeProvider.EnsureArgumentNotNull("volumeProvider");
			_orderManagementProvider = orderManagementProvider.EnsureArgumentNotNull("orderManagementProvider");
			_symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull("symbolSupervisor");
			_tradingPreferencesProvider = tradingPreferencesProvider.EnsureArgumentNotNull("tradingPreferencesProvider");
			_ordPosTrkUtility = ordPosTrkUtility.EnsureArgumentNotNull("ordPosTrkUtility");
			// The argument name passed here keeps a leading underscore, unlike the other checks,
			// so a null-argument error for this parameter reports "_aggregatingPositionProvider".
			_aggregatingPositionProvider = aggregatingPositionProvider.EnsureArgumentNotNull("_aggregatingPositionProvider");
			_contractRootSettingsProvider = contractRootSettingsProvider.EnsureArgumentNotNull("contractRootSettingsProvider");

			// The per-symbol maps below start empty and are filled only while trading is possible
			// and the symbol is enabled; each subscribe step removes an existing entry for the
			// symbol before adding, so every map holds at most one entry per symbol.
			_symbolIdToBidPriceCalculatorMap = new Dictionary<SymbolId, IContractCustomPriceCalculator>();
			_symbolIdToAskPriceCalculatorMap = new Dictionary<SymbolId, IContractCustomPriceCalculator>();
			_symbolIdToVolumeObserverMap = new Dictionary<SymbolId, IObserver<Framework.Service.CdpClientContract.ISeries<Framework.Service.CdpClientContract.Dom.VolumeData>>>();
			_positionQuantityDataObservers = new Dictionary<SymbolId, IObserver<CompositePositionQuantityData>>();
			// A DualMap is used so the state-changed handler can look up the symbol id from the
			// provider that raised the event, as well as the provider from the symbol id.
			_symbolIdToTradingReadinessStateProviderMap = new DualMap<SymbolId, CompositeObserverStateProvider>();
		}

		#endregion

		#region Methods [Public]

		/// <summary>
		/// Gets the order placement data for the specified settings.
		/// </summary>
		/// <param name="symbolId">
		/// An instance of <see cref="SymbolId"/>.
		/// </param>
		/// <param name="orderInfo">
		/// The instance of <see cref="IPlaceOrderInfo"/>, containing the information about the order to be placed.
		/// </param>
		/// <param name="distance">
		/// The distance used in placing the order.
		/// </param>
		/// <param name="orderSpeculationType">
		/// Order <see cref="OrderSpeculationType"/>.
		/// </param>
		/// <param name="orderFillEffect">
		/// Order <see cref="OrderFillEffect"/>.
		/// </param>
		/// <returns><see cref="OrderPlacementData"/>.</returns>
		public OrderPlacementData GetOrderPlacementData(SymbolId symbolId, PlaceDefaultOrderInfo orderInfo, int distance,
			OrderSpeculationType orderSpeculationType, OrderFillEffect orderFillEffect)
		{
			ExceptionUtils.VerifyArgumentNotNull(orderInfo, "Incorrect order info.");
			ExceptionUtils.VerifyArgumentNotNull(symbolId, "symbolId");

			// Checks run in this order: argument nulls, a positive size, a non-negative distance,
			// the placement switch, overall and per-symbol trading enablement, and finally symbol
			// membership; the first one to fail sets the error message the caller sees.
			ExceptionUtils.Verify(orderInfo.OrderSize > 0, "Incorrect order size.");
			ExceptionUtils.Verify(distance >= 0, "Incorrect distance.");
			ExceptionUtils.Verify(_tradingEnablementsHolder.IsOrderPlacementEnabled, "Order placement is not enabled.");
			ExceptionUtils.Verify(isTradingPossible() && _tradingEnablementsHolder.IsSymbolEnabled(symbolId), "Trading is not enabled.");
			// The symbol must be known to the supervisor before its specification is read, so an
			// unknown id fails here with a clear message rather than inside the lookup.
			ExceptionUtils.Verify(_symbolSupervisor.GetSymbolIds().Contains(symbolId), "Symbol with specified symbol id was not found.");

			var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
			return createDefaultOrderPlacementData(symbolSpecification, symbolId, orderInfo, distance,
				orderSpeculationType, orderFillEffect);
		}
		
		/// <summary>
		/// Places the default order.
		/// </summary>
		/// <param name="symbolId">
		/// An instance of <see cref="SymbolId"/>.
		/// </param>
		/// <param name="orderInfo">
		/// The instance of <see cref="IPlaceOrderInfo"/>, containing the information about the order to be placed.
		/// </param>
		/// <param name="distance">
		/// The distance used in placing the order.
		/// </param>
		/// <param name="orderSpeculationType">
		/// Order <see cref="OrderSpeculationType"/>.
		/// </param>
		/// <param name="orderFillEffect">
		/// Order <see cref="OrderFillEffect"/>.
		/// </param>
		public void PlaceDefaultOrder(SymbolId symbolId, PlaceDefaultOrderInfo orderInfo, int distance, OrderSpeculationType orderSpeculationType, OrderFillEffect orderFillEffect)
		{
			var orderPlacementData = GetOrderPlacementData(symbolId, orderInfo, distance, orderSpeculationType, orderFillEffect);
			// Placement data is built and validated before anything is sent, so a failed price
			// lookup or verification never reaches the order management provider.
			placeOrder(orderPlacementData, distance, symbolId);
		}

		/// <summary>
		/// Places market order.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		/// <param name="orderSide">Order <see cref="OrderSide"/>.</param>
		/// <param name="orderSize">Order size.</param>
		/// <param name="orderSpeculationType">Order <see cref="OrderSpeculationType"/>.</param>
		/// <param name="orderFillEffect">Order <see cref="OrderFillEffect"/>.</param>
		public void PlaceMarketOrder(SymbolId symbolId, OrderSide orderSide, decimal orderSize, OrderSpeculationType orderSpeculationType, OrderFillEffect orderFillEffect)
		{
			ExceptionUtils.VerifyArgumentNotNull(symbolId, "symbolId");

			ExceptionUtils.Verify(orderSize > 0, "Incorrect order size.");
			ExceptionUtils.Verify(_tradingEnablementsHolder.IsOrderPlacementEnabled, "Order placement is not enabled.");
			ExceptionUtils.Verify(isTradingPossible() && _tradingEnablementsHolder.IsSymbolEnabled(symbolId), "Trading is not enabled.");
			ExceptionUtils.Verify(_symbolSupervisor.GetSymbolIds().Contains(symbolId), "Symbol with specified symbol id was not found.");

			var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);

			var ordPosTrkOrderSpeculationType = OrdersUtility.Convert(orderSpeculationType);
			var ordPosTrkOrderFillEffect = OrdersUtility.Convert(orderFillEffect);
			// A market order carries no price, so no calculator lookup is made and no distance is
			// needed; zero is passed on only so it appears in the log.
			var orderParameters = new OrderParameters(OrderType.Market);
			var orderRoutingSymbol = getOrderRoutingSymbol(symbolSpecification);

			// Each placement gets a new GUID in the "D" format (hyphenated, 36 characters) as its
			// client id, so two identical requests still become two separate orders.
			OrderPlacementData orderPlacementData = new MarketOrderPlacementData(Guid.NewGuid().ToString("D"), toOrdPosTrkOrderSide(orderSide), orderRoutingSymbol, _tradingEnablementsHolder.AccountId, orderSize, OrderPlacementInterfaceId.QuareviaMonitor, OrderDuration.Day, orderParameters.ExecuteInstructions, orderParameters.AggressiveFlag, String.Empty, ordPosTrkOrderSpeculationType, ordPosTrkOrderFillEffect, ExtendedOrderSide.Default, String.Empty);

			placeOrder(orderPlacementData, 0, symbolId);
		}

		/// <summary>
		/// Gets the sweep <see cref="PlaceDefaultOrderInfo"/>.
		/// </summary>
		/// <param name="priceType">An instance of <see cref="PriceType"/>.</param>
		/// <param name="orderSide">An instance of <see cref="OrderSide"/>.</param>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		/// <param name="distance">
		/// An instance of <see cref="int"/>, distance from the last trade.
		/// </param>
		/// <returns>Sweep <see cref="PlaceDefaultOrderInfo"/></returns>
		public PlaceDefaultOrderInfo GetSweepLimitPlaceDefaultOrderInfo(PriceType priceType, OrderSide orderSide, SymbolId symbolId, int distance)
		{
			// A sweep only works against the opposite side of the book: a sell takes bid liquidity
			// and a buy takes ask liquidity. Any other pairing is rejected before volume is
			// computed.
			ExceptionUtils.Verify((priceType == PriceType.Bid && orderSide == OrderSide.Sell) ||
				(priceType == PriceType.Ask && orderSide == OrderSide.Buy),
				"Incorrect price type and order side for sweep order: PriceType: {0} OrderSide: {1}",
				priceType, orderSide);

			// The size is the cumulative book volume down to the price at the given distance, so
			// the sweep fills every level from the inside market to that price.
			var orderSize = getCumulativeVolume(symbolId, distance, priceType);
			// An empty book side, or a zero total, yields no usable size, and the sweep is refused
			// instead of placing a zero-size order.
			ExceptionUtils.Verify(orderSize > 0, "Incorrect order size for order placement");

			return new PlaceDefaultOrderInfo(DefaultOrderType.SweepLimit, priceType, orderSide, orderSize);
		}

		/// <summary>
		/// Modifies the order.
		/// </summary>
		/// <param name="symbolId">ISymbol id of the order to modify.</param>
		/// <param name="orderState">Old <see cref="IOrderState"/> of the order to modify.</param>
		/// <param name="newPrice">
		/// New order price. If it is null, the order price is not modified.
		/// </param>
		/// <param name="newSize">
		/// New order size. If it is null, the order size is not modified.
		/// </param>
		/// <param name="orderModificationInterfaceId"><see cref="OrderModificationInterfaceId"/> used to modify the order.</param>
		public void ModifyOrder(SymbolId symbolId, IOrderState orderState, double? newPrice, decimal? newSize, OrderModificationInterfaceId orderModificationInterfaceId)
		{
			modifyOrder(symbolId, orderState, newPrice, newSize, orderModificationInterfaceId);
		}

		/// <summary>
		/// Cancels the order.
		/// </summary>
		/// <param name="symbolId">ISymbol id of the order to cancel.</param>
		/// <param name="orderState">Old <see cref="IOrderState"/> of the order to cancel.</param>
		/// <param name="orderCancellationInterfaceId"><see cref="OrderCancellationInterfaceId"/> used to cancel the order.</param>
		public void CancelOrder(SymbolId symbolId, IOrderState orderState, OrderCancellationInterfaceId orderCancellationInterfaceId)
		{
			try
			{
				Log.Info("[OrderRoutingManager.CancelOrder] Start. SymbolId:{0} Order state: {1}." , symbolId, orderState);
				QUAREVIAUtils.VerifyArgumentNotNull(symbolId, "symbolId");

				// Cancellation checks the cancellation switch, then trading and symbol enablement,
				// then the order state. Each failure throws, and that exception is logged and
				// rethrown as the InvalidOperationException case below, if that is the type
				// CreateAndLog produces.
				if (!_tradingEnablementsHolder.IsOrderCancellationEnabled)
				{
					throw ExceptionUtils.CreateAndLog("OrderRoutingManager", "CancelOrder", "Order is not canceled - order cancellation is not enabled.");
				}
				if (!isTradingPossible() || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
				{
					throw ExceptionUtils.CreateAndLog("OrderRoutingManager", "CancelOrder", "Order is not canceled - trading is not enabled.");
				}
				if (!_ordPosTrkUtility.CanOrderBeCancelled(orderState))
				{
					throw ExceptionUtils.CreateAndLog("OrderRoutingManager", "CancelOrder", "Order is not canceled - current order state does not allow cancellation.");
				}

				_orderManagementProvider.CancelOrder(orderState, CancelOrderInstruction.Cancel, orderCancellationInterfaceId);

				Log.Info("[OrderRoutingManager.CancelOrder] Finish.");
			}
			catch (OrdPosTrkException ex)
			{
				throw ex.CreateAndLog("OrderRoutingManager", "CancelOrder", "Exception during canceling order.");
			}
			catch (InvalidOperationException ex)
			{
				throw ex.CreateAndLog("OrderRoutingManager", "CancelOrder", "Invalid operation exception during an order canceling.");
			}
			catch(ArgumentNullException ex)
			{
				throw ex.CreateAndLog("OrderRoutingManager", "CancelOrder", "Argument not null exception during an order canceling.");
			}
		}

		/// <summary>
		/// Is called when the trading enablement is changed.
		/// </summary>
		public void OnTradingEnablementChanged()
		{
			// Any change to enablement, trading columns or account tears down every feed and, when
			// trading is still possible, rebuilds them, so the feeds always match the current
			// account.
			updateSubscription();
		}

		/// <summary>
		/// Is called when HasTradingColumns flag is changed.
		/// </summary>
		public void OnHasTradingColumnsChanged()
		{
			updateSubscription();
		}

		/// <summary>
		/// Is called when the account is changed in trading enablement info holder.
		/// </summary>
		public void OnAccountChanged()
		{
			updateSubscription();
		}

		/// <summary>
		/// Adds a symbol to the price manager & subscribe w/o checking synchronization.
		/// It is required to call <see cref="SynchronizeOutputsCount"/> after adding a symbol in the sync mode to be consistent with the TradingPriceDisplayManager.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		public void AddSymbol(SymbolId symbolId)
		{
			// This subscription applies the same per-symbol enablement checks as a full
			// resubscribe, so adding a symbol while trading is not possible subscribes nothing.
			subscribeForData(symbolId);
		}

		/// <summary>
		/// Removes a symbol from the price manager & unsubscribe without checking synchronization.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		public void RemoveSymbol(SymbolId symbolId)
		{
			unsubscribeFromData(symbolId);
		}

		/// <summary>
		/// Replaces a symbol in the price manager to resubscribe without checking synchronization.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		public void ReplaceSymbol(SymbolId symbolId)
		{
			// Removal comes first so the old feeds are released; adding first would trip the
			// already-subscribed guards and log errors.
			RemoveSymbol(symbolId);
			AddSymbol(symbolId);
		}

		/// <summary>
		/// Synchronizes the outputs count by symbol id.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		public void SynchronizeOutputsCount(SymbolId symbolId)
		{
			// Only the volume feed is rebuilt; price, position and readiness subscriptions stay as
			// they are.
			releaseObserver(_symbolIdToVolumeObserverMap, symbolId);
			subscribeForVolumeData(symbolId);
		}

		/// <summary>
		/// Gets a value indicating whether this object is ready for trading for the given  <see cref="symbolId"/>.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="symbolId"/>.</param>
		/// <returns>true if this object is ready for trading for the given <see cref="symbolId"/>, false otherwise.</returns>
		public bool IsReadyForTrading(SymbolId symbolId)
		{
			// Readiness needs trading to be possible, the symbol to be enabled, a composite
			// provider to be registered, and that provider to report Available. A symbol whose
			// composite could not be built is never ready.
			if (!isTradingPossible() || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId)) return false;
			CompositeObserverStateProvider compositeStateProvider;
			return _symbolIdToTradingReadinessStateProviderMap.TryGetValue(symbolId, out compositeStateProvider) && ObserverStatus.Available == compositeStateProvider.GetState().Status;
		}

		#endregion

		#region Events [Public]

		/// <summary>
		/// An event to notify about ready status change.
		/// </summary>
		public event EventHandler<DataEventArgs<TypedPair<SymbolId, bool>>> ReadyForTrading;
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Unsubscribes from all data and releases the used services.
		/// </summary>
		public void Dispose()
		{
			// A second call returns at once, because the service references below are already null
			// and unsubscribing again would fail.
			if (_isDisposed)
			{
				return;
			}

			// Feeds are released before the service references are cleared, because unsubscribing
			// needs the symbol supervisor to list the symbol ids.
			unsubscribeFromData();
			_priceCalculatorManager = null;
			_orderManagementProvider = null;
			_symbolSupervisor = null;
			_aggregatingPositionProvider = null;
			_contractRootSettingsProvider = null;
			_isDisposed = true;
		}

		#endregion

		#region Methods [Private]

		/// <summary>
		/// Gets the order routing symbol.
		/// </summary>
		/// <param name="symbolSpecification"><see cref="SymbolSpecification"/></param>
		/// <returns>Order routing symbol.</returns>
		private string getOrderRoutingSymbol(SymbolSpecification symbolSpecification)
		{
			// Symbols backed by a Q formula are routed by their expression name with a "Q."
			// prefix; all other symbols use the full symbol. For example, an expression name X
			// routes as "Q.X".
			return (symbolSpecification.QFormulaId == null) ? symbolSpecification.FullSymbol : ("Q." + symbolSpecification.ExpressionQName);
		}

		/// <summary>
		/// Places an order with the given data.
		/// </summary>
		/// <param name="orderPlacementData">An instance of <see cref="OrderPlacementData"/>.</param>
		/// <param name="distance">The distance from the inside market to traded price.</param>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		private void placeOrder(OrderPlacementData orderPlacementData, int distance, SymbolId symbolId)
		{
			ExceptionUtils.VerifyArgumentNotNull(orderPlacementData, "Incorrect order placement data.");

			try
			{
				Log.Info("[OrderRoutingManager.placeOrder] Start placing order. Order placement data:{0}, distance:{1}.", orderPlacementData, distance);

				// The current position is sent with every placement. When the position feed is not
				// Available, a single Empty entry is sent instead of none.
				var positionQuantityDataCollection = getPositionQuantityData(symbolId);

				_orderManagementProvider.PlaceOrder(orderPlacementData, positionQuantityDataCollection);
				Log.Info("[OrderRoutingManager.placeOrder] Finish.");
			}
			catch (OrdPosTrkException ex)
			{
				throw ex.CreateAndLog("OrderRoutingManager", "placeOrder", "Exception during placing order.");
			}
		}

		/// <summary>
		/// Gets the PositionQuantityData list by symbol id.
		/// </summary>
		/// <param name="symbolId">Symbol id.</param>
		/// <returns>The PositionQuantityData list.</returns>
		private IEnumerable<PositionQuantityData> getPositionQuantityData(SymbolId symbolId)
		{
			IObserver<CompositePositionQuantityData> positionQuantityDataObserver;
			// A missing position observer means the symbol was never subscribed, or its
			// subscription failed, so placement fails here.
			ExceptionUtils.Verify(_positionQuantityDataObservers.TryGetValue(symbolId, out positionQuantityDataObserver),
				"Position observer is not found for symbol id {0}.", symbolId);

			return ObserverStatus.Available == positionQuantityDataObserver.GetState().Status ?
				new List<PositionQuantityData> { positionQuantityDataObserver.GetLast().PositionQuantityData } :
				new List<PositionQuantityData> { PositionQuantityData.Empty };
		}

		/// <summary>
		/// Creates the order placement data for the specified settings.
		/// </summary>
		/// <param name="symbolSpecification">Symbol specification.</param>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		/// <param name="orderInfo">Order information.</param>
		/// <param name="distance">The distance from the inside market to traded price.</param>
		/// <param name="orderSpeculationType">
		/// The <see cref="OrderSpeculationType"/> of the order to be placed.</param>
		/// <param name="orderFillEffect">The <see cref="OrderFillEffect"/> of the order to be placed.</param>
		/// <returns>The order placement data.</returns>
		private OrderPlacementData createDefaultOrderPlacementData(SymbolSpecification symbolSpecification,
			SymbolId symbolId, PlaceDefaultOrderInfo orderInfo, int distance,
			OrderSpeculationType orderSpeculationType, OrderFillEffect orderFillEffect)
		{
			try
			{
				// The base price is fetched before the order parameters, so a price that is not
				// ready stops the order before any preference lookup.
				double price = getPrice(symbolId, distance, orderInfo.PriceType);
				var orderParameters = OrdersUtility.CreateDefaultOrderParameters(isTradingPossible(),
						symbolSpecification, _tradingPreferencesProvider, _ordPosTrkUtility, orderInfo.OrderType,
						_tradingEnablementsHolder.AccountId);
				var orderRoutingSymbol = getOrderRoutingSymbol(symbolSpecification);
				var ordPosTrkOrderSpeculationType = OrdersUtility.Convert(orderSpeculationType);
				var ordPosTrkOrderFillEffect = OrdersUtility.Convert(orderFillEffect);
				var ordPosTrkOrderSide = toOrdPosTrkOrderSide(orderInfo.OrderSide);

				// The order type comes from the resolved default order parameters, not directly
				// from the requested default type, so preferences decide whether a limit, stop or
				// stop-limit order is built.
				switch (orderParameters.OrderType)
				{
					case OrderType.Limit:
						// The zero argument sits between size and price in this call; its meaning
						// is not shown here.
						return new LimitOrderPlacementData(Guid.NewGuid().ToString("D"),
							ordPosTrkOrderSide, orderRoutingSymbol, _tradingEnablementsHolder.AccountId, orderInfo.OrderSize, 0,
							price, OrderPlacementInterfaceId.QuareviaMonitor, OrderDuration.Day,
							orderParameters.ExecuteInstructions, orderParameters.AggressiveFlag, String.Empty,
							ordPosTrkOrderSpeculationType, ordPosTrkOrderFillEffect, ExtendedOrderSide.Default, String.Empty);
					case OrderType.Stop:
						return new StopOrderPlacementData(Guid.NewGuid().ToString("D"),
							ordPosTrkOrderSide, orderRoutingSymbol, _tradingEnablementsHolder.AccountId, orderInfo.OrderSize, price,
							OrderPlacementInterfaceId.QuareviaMonitor, OrderDuration.Day, orderParameters.ExecuteInstructions, orderParameters.AggressiveFlag, String.Empty,
							ordPosTrkOrderSpeculationType, ordPosTrkOrderFillEffect, ExtendedOrderSide.Default, String.Empty);
					case OrderType.StopLimit:
						var contractAccountTradingPreferences = _tradingPreferencesProvider
							.GetContractAccountTradingPreferences(symbolSpecification.PreferenceSymbol, _tradingEnablementsHolder.AccountId);
						// The stop-limit order uses the base price as its stop, and its limit sits
						// the account's tick offset further along the ladder, with the sign taken
						// from the side and the price type.
						var limitOrderOffset = getLimitOrderOffset(ordPosTrkOrderSide, orderInfo.PriceType, contractAccountTradingPreferences.TickOffset);
						var limitPrice = getPrice(symbolId, distance, orderInfo.PriceType, limitOrderOffset);

						return new StopLimitOrderPlacementData(Guid.NewGuid().ToString("D"),
							ordPosTrkOrderSide, orderRoutingSymbol, _tradingEnablementsHolder.AccountId, orderInfo.OrderSize, price,
							limitPrice, OrderPlacementInterfaceId.QuareviaMonitor, OrderDuration.Day,
							orderParameters.ExecuteInstructions, orderParameters.AggressiveFlag, String.Empty,
							ordPosTrkOrderSpeculationType, ordPosTrkOrderFillEffect, ExtendedOrderSide.Default, String.Empty);
					default:
						// Market and any other resolved types are not supported on this path;
						// market orders go through PlaceMarketOrder.
						throw new MonitorModelException(String.Format("Order type is not supported. Order type: {0}.", orderParameters.OrderType));
				}
			}
			catch (OrdPosTrkException ex)
			{
				throw ex.CreateAndLog("OrderRoutingManager", "createDefaultOrderPlacementData", "Method failed.");
			}
		}

		/// <summary>
		/// Gets the limit order offset in ticks.
		/// </summary>
		/// <param name="orderSide">An instance of <see cref="Market.Service.OrdPosTrkAdapterContract.OrderSide"/>.</param>
		/// <param name="priceType">An instance of <see cref="PriceType"/>.</param>
		/// <param name="tickOffset">An instance of <see cref="int"/>, tick offset.</param>
		/// <returns>Limit order offset in ticks.</returns>
		private static int getLimitOrderOffset(Market.Service.OrdPosTrkAdapterContract.OrderSide orderSide, PriceType priceType, int tickOffset)
		{
			int priceTypeMultiplier;
			switch (priceType)
			{
				case PriceType.Ask:
					// The sign combines price type and side. For example, with an offset of 2: Buy
					// on Ask gives +2, Buy on Bid gives -2, Sell on Ask gives -2 and Sell on Bid
					// gives +2.
					priceTypeMultiplier = 1;
					break;
				case PriceType.Bid:
					priceTypeMultiplier = -1;
					break;
				default:
					throw new MonitorModelException(String.Format("Not supported price type {0} is provided.", priceType));
			}
			switch (orderSide)
			{
				case Market.Service.OrdPosTrkAdapterContract.OrderSide.Buy:
					return tickOffset * priceTypeMultiplier;
				case Market.Service.OrdPosTrkAdapterContract.OrderSide.Sell:
					return -tickOffset * priceTypeMultiplier;
				default:
					throw new MonitorModelException(String.Format("Not supported order size {0} is provided.", orderSide));
			}
		}

		/// <summary>
		/// Converts to OrdPosTrkOrderSide.
		/// </summary>
		/// <param name="orderSide">
		/// The <see cref="Market.Domain.Data.OrderSide"/> used in Monitor scope.
		/// </param>
		/// <returns>
		/// Converted <see cref="Market.Domain.Data.OrderSide"/> into <see cref="Market.Service.OrdPosTrkAdapterContract.OrderSide"/> object.
		/// </returns>
		private static Market.Service.OrdPosTrkAdapterContract.OrderSide toOrdPosTrkOrderSide(Market.Domain.Data.OrderSide orderSide)
		{
			switch (orderSide)
			{
				case Market.Domain.Data.OrderSide.Buy:
					return Market.Service.OrdPosTrkAdapterContract.OrderSide.Buy;
				case Market.Domain.Data.OrderSide.Sell:
					return Market.Service.OrdPosTrkAdapterContract.OrderSide.Sell; 
				default:
					throw new MonitorModelException(String.Format("Order side is not supported. Order side: {0}.", orderSide));
			}
		}

		/// <summary>
		/// Performs checks in the <see cref="ModifyOrder"/> method.
		/// </summary>
		/// <param name="symbolId">ISymbol id.</param>
		/// <param name="orderState">An instance of <see cref="IOrderState"/>.</param>
		/// <param name="newSize">New size.</param>
		/// <param name="newPrice">New price.</param>
		private void modifyOrderPrecheck(SymbolId symbolId, IOrderState orderState, decimal? newSize, double? newPrice)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolId, "symbolId");
			QUAREVIAUtils.VerifyArgumentNotNull(orderState, "orderState");
			// Comparing a null size with zero is false in C#. A call with a null size and a null
			// or zero price therefore fails this check, while a positive size or any nonzero price
			// passes.
			QUAREVIAUtils.Verify(newSize > 0 || 0 != DoubleUtility.Compare(newPrice, 0), "Incorrect order size and price.");

			if (!_tradingEnablementsHolder.IsOrderModificationEnabled)
			{
				throw ExceptionUtils.CreateAndLog("OrderRoutingManager", "modifyOrderPrecheck",
					"Order is not modified - order modification is not enabled.");
			}
			if (!_ordPosTrkUtility.CanOrderBeModified(orderState))
			{
				throw ExceptionUtils.CreateAndLog("OrderRoutingManager", "modifyOrderPrecheck",
					"Order is not modified - an order state does not allow any modification.");
			}
			// The price-modifiability check applies only when a new price is actually requested,
			// so a size-only change is allowed for orders whose price is locked.
			if (newPrice != null && !_ordPosTrkUtility.CanOrderPriceBeModified(orderState))
			{
				throw ExceptionUtils.CreateAndLog("OrderRoutingManager", "modifyOrderPrecheck",
					"Order is not modified - an order state does not allow a price modification.");
			}
			if (!isTradingPossible() || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
			{
				throw ExceptionUtils.CreateAndLog("OrderRoutingManager", "modifyOrderPrecheck",
					"Order is not modified - trading is not enabled.");
			}
		}

		/// <summary>
		/// Modifies an order.
		/// </summary>
		/// <param name="symbolId">ISymbol id.</param>
		/// <param name="orderState">An instance of <see cref="IOrderState"/>.</param>
		/// <param name="newPrice">New price.</param>
		/// <param name="newSize">New size.</param>
		/// <param name="orderModificationInterfaceId"><see cref="OrderModificationInterfaceId"/> used to modify an order.</param>
		private void modifyOrder(SymbolId symbolId, IOrderState orderState, double? newPrice, decimal? newSize, OrderModificationInterfaceId orderModificationInterfaceId)
		{
			try
			{
				Log.Info("[OrderRoutingManager.modifyOrder] Start. SymbolId: {0}, NewSize: {1}, NewPrice: {2}, OrderState: {3}", symbolId, newSize, newPrice, orderState);

				modifyOrderPrecheck(symbolId, orderState, newSize, newPrice);

				// The comparison base is remaining plus filled, the order's full size. For
				// example, with 3 filled and 7 remaining, a new size of 10 counts as unchanged and
				// is dropped.
				var remainSize = orderState.RemainSize + orderState.FillSize;
				if (newSize == remainSize)
				{
					newSize = null;
				}

				var price = getOrderPrice(orderState);
				// A new price equal to the current price is dropped in the same way, so only
				// fields that really change are sent.
				if (DoubleUtility.Compare(price, newPrice) == 0)
				{
					newPrice = null;
				}

				// If both values are dropped, there is nothing to send, and the request is refused
				// instead of issuing a no-op modification.
				if (newSize == null && newPrice == null)
				{
					throw ExceptionUtils.CreateAndLog("OrderRoutingManager", "modifyOrder", "Order is not modified - new data duplicates existing state.");
				}

				var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);

				var orderRoutingSymbol = getOrderRoutingSymbol(symbolSpecification);
				var orderModificationData = new OrderModificationData(newSize, newPrice, orderModificationInterfaceId);
				var positionQuantityDataCollection = getPositionQuantityData(symbolId);

				_orderManagementProvider.ModifyOrder(orderRoutingSymbol, orderModificationData, orderState, positionQuantityDataCollection);
				Log.Info("[OrderRoutingManager.modifyOrder] Finish.");
			}
			catch (OrdPosTrkException ex)
			{
				// This handler reads orderState, which throws if the state was null; that path is
				// not reached, because the precheck already rejects a null state.
				var placedOrder = orderState.PlacedOrder;
				throw ExceptionUtils.CreateAndLog(ex, "OrderRoutingManager", "modifyOrder", "Cannot modify order with clientID = {0}, type = {1}.", placedOrder.ClientId, placedOrder.Type);
			}
			catch(InvalidOperationException ex)
			{
				throw ex.CreateAndLog("OrderRoutingManager", "modifyOrder", "Invalid operation exception during an order modifying.");
			}
			catch(ArgumentNullException ex)
			{
				throw ex.CreateAndLog("OrderRoutingManager", "modifyOrder", "Argument not null exception during an order modifying.");
			}
		}

		/// <summary>
		/// Gets the price.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		/// <param name="distance">An instance of <see cref="int"/>, distance from the last trade.</param>
		/// <param name="priceType">An instance of <see cref="PriceType"/>.</param>
		/// <param name="tickOffset">An instance of <see cref="int"/>, tick offset.</param>
		/// <returns>Limit order price.</returns>
		private double getPrice(SymbolId symbolId, int distance, PriceType priceType, int tickOffset = 0)
		{
			IContractCustomPriceCalculator priceCalculator;

			switch (priceType)
			{
				case PriceType.Ask:
					_symbolIdToAskPriceCalculatorMap.TryGetValue(symbolId, out priceCalculator);
					break;
				case PriceType.Bid:
					_symbolIdToBidPriceCalculatorMap.TryGetValue(symbolId, out priceCalculator);
					break;
				default:
					throw new MonitorModelException(String.Format("Unsupported price type: {0}.", priceType));
			}

			// There is no calculator for a symbol that is disabled or not subscribed, so the
			// lookup leaves it null and the order fails here.
			ExceptionUtils.VerifyNotNull(priceCalculator, "Price calculator not found for symbol Id: {0} PriceType: {1}.",
				symbolId, priceType);
			ExceptionUtils.Verify(ObserverStatus.Available == priceCalculator.GetState().Status,
				"Price calculator is not ready for symbol Id: {0} PriceType: {1}.", symbolId, priceType);

			// The requested distance is on the calculator's compressed ladder. It is mapped to a
			// price and then back to an uncompressed distance, and the tick offset is added on
			// that uncompressed scale.
			var lastPriceKey = priceCalculator.GetLastPrice(distance);
			ExceptionUtils.Verify(lastPriceKey != null, "Price is not available for price type {0}, symbol id {1} and distance {2}.", priceType, symbolId, distance);

			var notCompressedDistance = priceCalculator.GetNotCompressedDistance(lastPriceKey.Value.PriceValue);
			ExceptionUtils.Verify(notCompressedDistance != null, "Distance is not available for price type {0}, symbol id {1} and price {2}.", priceType, symbolId, lastPriceKey.Value);

			// From here on, the distance in the error message below is the uncompressed one, not
			// the caller's value.
			distance = (int)notCompressedDistance;
			var price = priceCalculator.GetLastNotCompressedMarketPrice(distance + tickOffset);
			ExceptionUtils.Verify(price != null, "Price is not available for price type {0}, symbol id {1} and distance {2} with offset {3}.", priceType, symbolId, distance, tickOffset);

			return (double)price;
		}

		/// <summary>
		/// Gets the last cumulative volume.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		/// <param name="distance">An instance of <see cref="int"/>, distance from the last trade.</param>
		/// <param name="priceType">An instance of <see cref="PriceType"/>.</param>
		/// <returns>Last cumulative volume.</returns>
		private decimal getCumulativeVolume(SymbolId symbolId, int distance, PriceType priceType)
		{
			// The price is resolved first, and the volume is summed up to that price, so both use
			// the same distance mapping.
			var price = getPrice(symbolId, distance, priceType);

			IObserver<Framework.Service.CdpClientContract.ISeries<Framework.Service.CdpClientContract.Dom.VolumeData>> volumeObserver;
			ExceptionUtils.Verify(_symbolIdToVolumeObserverMap.TryGetValue(symbolId, out volumeObserver), "Volume observer not found for symbol Id: {0} PriceType: {1}.",
				symbolId, priceType);
			ExceptionUtils.VerifyNotNull(volumeObserver, "Volume observer is null for symbol Id: {0} PriceType: {1}.", symbolId, priceType);
			ExceptionUtils.Verify(ObserverStatus.Available == volumeObserver.GetState().Status, "Volume observer is not ready for symbol Id: {0} PriceType: {1}.",
				symbolId, priceType);

			var volume = _volumeCalculatorManager
				.GetCustomPriceCumulativeVolumeCalculator(symbolId, priceType)
				.Calculate(volumeObserver.GetLast(), price);

			ExceptionUtils.Verify(volume != null, "Cumulative volume is not available for price type {0}, symbol id {1} and distance {2}.",
				priceType, symbolId, distance);

			return (decimal)volume;
		}

		/// <summary>
		/// Returns flag of trading possibility.
		/// </summary>
		/// <returns>Flag indicating if trading is possible.</returns>
		private bool isTradingPossible()
		{
			// Trading is possible only when all three hold: trading enabled, a valid account, and
			// trading columns shown. Losing any one makes every feed unsubscribe on the next
			// update.
			return _tradingEnablementsHolder.IsTradingEnabled && _tradingEnablementsHolder.AccountId.IsValid() && _tradingEnablementsHolder.HasTradingColumns;
		}

		/// <summary>
		/// Is called on trading enablement, HasTradingColumns flag or account change.
		/// </summary>
		private void updateSubscription()
		{
			// Unsubscribing is unconditional, so feeds tied to a previous account never survive an
			// account change.
			unsubscribeFromData();
			if (isTradingPossible()) subscribeForData();
		}

		/// <summary>
		/// Subscribes for a market data.
		/// </summary>
		private void subscribeForData()
		{
			foreach (var symbolId in _symbolSupervisor.GetSymbolIds())
			{
				subscribeForData(symbolId);
			}
			Log.Debug("[OrderRoutingManager.subscribeForData] Subscribed for data.");
		}

		/// <summary>
		/// Unsubscribes for a market data.
		/// </summary>
		private void unsubscribeFromData()
		{
			foreach (var symbolId in _symbolSupervisor.GetSymbolIds())
			{
				unsubscribeFromData(symbolId);
			}
			Log.Debug("[OrderRoutingManager.unsubscribeFromData] Unsubscribed from data.");
		}

		/// <summary>
		/// Subscribes for the data for specified symbol Id.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		private void subscribeForData(SymbolId symbolId)
		{
			// Price, volume and position feeds must exist before the readiness composite is built
			// from them; the event is raised last, so listeners see the final readiness.
			subscribeForPriceData(symbolId);
			subscribeForVolumeData(symbolId);
			subscribeForPositionData(symbolId);
			subscribeToTradingAvailabilityStateProvider(symbolId);
			raiseTradingAvailabilityChangesEvent(symbolId);
		}

		/// <summary>
		/// Unsubscribes from the data for specified symbol Id.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		private void unsubscribeFromData(SymbolId symbolId)
		{
			// The readiness provider is released first, so its handler is detached before the
			// feeds it wraps go away; the event that follows then reports not ready.
			unsubscribeFromTradingAvailabilityStateProvider(symbolId);
			releasePriceCalculators(symbolId);
			releaseObserver(_symbolIdToVolumeObserverMap, symbolId);
			releaseObserver(_positionQuantityDataObservers, symbolId);
			raiseTradingAvailabilityChangesEvent(symbolId);
		}
		
		/// <summary>
		/// Subscribes for the price data for specified symbol Id.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		private void subscribeForPriceData(SymbolId symbolId)
		{
			if (!isTradingPossible() || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
			{
				return;
			}
			// An existing entry would make Add throw, so it is removed and logged as an error,
			// then replaced.
			if (_symbolIdToAskPriceCalculatorMap.ContainsKey(symbolId) || _symbolIdToBidPriceCalculatorMap.ContainsKey(symbolId))
			{
				releasePriceCalculators(symbolId);
				Log.Error("[OrderRoutingManager.subscribeForPriceData] Dom data observer for symbol:{0} already subscribed.", symbolId);
			}

			var askPriceCalculator = _priceCalculatorManager.GetContractPriceCalculator(symbolId, PriceType.Ask);
			var bidPriceCalculator = _priceCalculatorManager.GetContractPriceCalculator(symbolId, PriceType.Bid);

			_symbolIdToAskPriceCalculatorMap.Add(symbolId, askPriceCalculator);
			_symbolIdToBidPriceCalculatorMap.Add(symbolId, bidPriceCalculator);
		}
		
		/// <summary>
		/// Subscribes for the volume data for specified symbol Id.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		private void subscribeForVolumeData(SymbolId symbolId)
		{
			if (!isTradingPossible() || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId)) return;
			if (_symbolIdToVolumeObserverMap.ContainsKey(symbolId))
			{
				releaseObserver(_symbolIdToVolumeObserverMap, symbolId);
				Log.Error("[OrderRoutingManager.subscribeForVolumeData] Volume observer for symbol:{0} already subscribed.", symbolId);
			}

			var volumeOrderObserver = _volumeProvider.Subscribe(symbolId);

			_symbolIdToVolumeObserverMap.Add(symbolId, volumeOrderObserver);
		}

		/// <summary>
		/// Subscribes for the position data for specified symbol Id.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		private void subscribeForPositionData(SymbolId symbolId)
		{
			try
			{
				// The enablement check is inside the try, so its failures are handled by the same
				// catch blocks as the subscription itself.
				if (!isTradingPossible() || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId)) return;

				if (_positionQuantityDataObservers.ContainsKey(symbolId))
				{
					releaseObserver(_positionQuantityDataObservers, symbolId);
					Log.Error("[OrderRoutingManager.subscribeForPositionData] Position quantity data observer for symbol:{0} already subscribed.", symbolId);
				}

				var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
				var positionTrackingType = _contractRootSettingsProvider.GetPositionTrackingType(symbolSpecification.RootSymbol);
				// The meaning of the three boolean arguments is defined by the aggregating
				// position provider and is not visible here.
				var positionQuantityDataObserver = _aggregatingPositionProvider.Subscribe(symbolSpecification.FullSymbol,
					_tradingEnablementsHolder.AccountId, positionTrackingType, false, true, false);

				_positionQuantityDataObservers.Add(symbolId, positionQuantityDataObserver);
			}
			catch (OrdPosTrkException ex)
			{
				// A subscription failure from the position service is only logged. The symbol then
				// has no position observer, so it gets no readiness provider and is never ready
				// for trading.
				Log.Error(ex, "[OrderRoutingManager.subscribeForPositionData] Exception during subscription on position data.");
			}
			catch(InvalidOperationException ex)
			{
				throw ex.CreateAndLog("OrderRoutingManager", "subscribeForPositionData", "Invalid operation exception during subscription on position data.");
			}
			catch(ArgumentNullException ex)
			{
				throw ex.CreateAndLog("OrderRoutingManager", "subscribeForPositionData", "Argument not null exception during subscription on position data.");
			}
		}

		/// <summary>
		/// Subscribes to a trading availability composite state provider for specified symbol Id.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		private void subscribeToTradingAvailabilityStateProvider(SymbolId symbolId)
		{
			if (!isTradingPossible() || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId)) return;
			if (_symbolIdToTradingReadinessStateProviderMap.Keys.Contains(symbolId))
			{
				unsubscribeFromTradingAvailabilityStateProvider(symbolId);
				Log.Error("[OrderRoutingManager.subscribeCompositeObservers] Composite observer for symbol:{0} already subscribed.", symbolId);
			}

			IObserver<CompositePositionQuantityData> positionQuantityDataObserver;
			IContractCustomPriceCalculator askPriceCalculator, bidPriceCalculator;
			// All three inputs must exist. If any one is missing, no composite is registered, and
			// the symbol reports not ready.
			if (_positionQuantityDataObservers.TryGetValue(symbolId, out positionQuantityDataObserver)
				&& _symbolIdToAskPriceCalculatorMap.TryGetValue(symbolId, out askPriceCalculator)
				&& _symbolIdToBidPriceCalculatorMap.TryGetValue(symbolId, out bidPriceCalculator))
			{
				var compositeObserverStateProviders = new List<IObserverStateProvider>
				{
					new ObserverStateProvider<CompositePositionQuantityData>(positionQuantityDataObserver, "PositionObserver."),
					askPriceCalculator,
					bidPriceCalculator
				};

				// The strong aggregator is used so that, presumably, the composite reports
				// Available only when the position observer and both price calculators do; volume
				// is not part of readiness.
				var compositeStateProvider = CompositeObserverStateProvider.Create(compositeObserverStateProviders, StateAggregator.CreateStrongAggregator());
				compositeStateProvider.StateChanged += onTradingAvailabilityChanged;
				_symbolIdToTradingReadinessStateProviderMap.Add(symbolId, compositeStateProvider);
			}
			else
			{
				Log.Error("[OrderRoutingManager.subscribeCompositeObservers] Could not subscribe to composite state observer for symbol:{0}.", symbolId);
			}
		}

		/// <summary>
		/// Releases the price calculators for the given <see cref="SymbolId"/>.
		/// </summary>
		/// <param name="symbolId"><see cref="SymbolId"/>.</param>
		private void releasePriceCalculators(SymbolId symbolId)
		{
			releaseContractPriceCalculator(_symbolIdToAskPriceCalculatorMap, symbolId);
			releaseContractPriceCalculator(_symbolIdToBidPriceCalculatorMap, symbolId);
		}

		/// <summary>
		/// Releases the <see cref="IContractCustomPriceCalculator"/> for the given <see cref="SymbolId"/>.
		/// </summary>
		/// <param name="contractPriceCalculator">Dictionary with <see cref="IContractCustomPriceCalculator"/>s.</param>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		private static void releaseContractPriceCalculator(IDictionary<SymbolId, IContractCustomPriceCalculator> contractPriceCalculator, SymbolId symbolId)
		{
			if (contractPriceCalculator.ContainsKey(symbolId))
			{
				contractPriceCalculator.Remove(symbolId);
			}
		}

		/// <summary>
		/// Unsubscribes from the trading availability composite state provider for specified symbol Id.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		private void unsubscribeFromTradingAvailabilityStateProvider(SymbolId symbolId)
		{
			if (!_symbolIdToTradingReadinessStateProviderMap.Keys.Contains(symbolId)) return;

			// The handler is detached before release, so a state change raised during release does
			// not reach this class.
			_symbolIdToTradingReadinessStateProviderMap[symbolId].StateChanged -= onTradingAvailabilityChanged;
			_symbolIdToTradingReadinessStateProviderMap[symbolId].Release();
			_symbolIdToTradingReadinessStateProviderMap.Remove(symbolId);
		}

		/// <summary>
		/// Releases the observer.
		/// </summary>
		/// <typeparam name="T">The type of the observer to release.</typeparam>
		/// <param name="observers">Map of observers.</param>
		/// <param name="symbolId">The symbol Id.</param>
		private static void releaseObserver<T>(IDictionary<SymbolId, IObserver<T>> observers, SymbolId symbolId)
		{
			if (!observers.ContainsKey(symbolId))
			{
				return;
			}
			observers[symbolId].Release();
			observers.Remove(symbolId);
		}

		/// <summary>
		/// Gets the order price depending on the order state.
		/// </summary>
		/// <param name="orderState">An instance of the <see cref="IOrderState"/>.</param>
		/// <returns>Order price.</returns>
		private static double getOrderPrice(IOrderState orderState)
		{
			switch (orderState.Type)
			{
				case OrderType.Limit:
					// The cast to the placement data type depends on the order type, and the stop
					// price is compared for stop-limit orders, so modifying one of these orders
					// with a price changes its stop price.
					return ((LimitOrderPlacementData)orderState.PlacedOrder).LimitPrice;
				case OrderType.Stop:
					return ((StopOrderPlacementData)orderState.PlacedOrder).StopPrice;
				case OrderType.StopLimit:
					return ((StopLimitOrderPlacementData)orderState.PlacedOrder).StopPrice;
				default:
					QUAREVIAUtils.Verify(false, "Invalid modified order type: {0}.", orderState.Type);
					// NaN is returned only to satisfy the compiler after the failing Verify; it is
					// not reached if that Verify throws.
					return double.NaN;
			}
		}

		/// <summary>
		/// Handler for trading availability change.
		/// </summary>
		/// <param name="sender">The CompositeObserverStateProvider.</param>
		/// <param name="e">Arguments.</param>
		private void onTradingAvailabilityChanged(object sender, EventArgs e)
		{
			var compositeStateProvider = (CompositeObserverStateProvider)sender;
			SymbolId symbolId;
			// A provider that was already removed from the map may still raise one last event; it
			// is logged and ignored.
			if (_symbolIdToTradingReadinessStateProviderMap.TryGetKey(compositeStateProvider, out symbolId))
			{
				Log.Info("[OrderRoutingManager.onTradingAvailabilityChanged] SymbolId: {0}", symbolId);
				raiseTradingAvailabilityChangesEvent(symbolId);
			}
			else
			{
				Log.Error("[OrderRoutingManager.onTradingAvailabilityChanged] could not find sender {0}.", sender);
			}
		}

		/// <summary>
		/// Raises a TradingAvailabilityChangesEvent for the given symbol.
		/// </summary>
		/// <param name="symbolId">An instance of <see cref="SymbolId"/>.</param>
		private void raiseTradingAvailabilityChangesEvent(SymbolId symbolId)
		{
			var eventArgs = new DataEventArgs<TypedPair<SymbolId, bool>>(new TypedPair<SymbolId, bool>(symbolId, IsReadyForTrading(symbolId)));
			// Readiness is recomputed when the event is raised, rather than taken from the event
			// arguments, so listeners always get the current combined state.
			EventsHelper.SafeInvoke(ReadyForTrading, this, eventArgs);
		}

		#endregion

		#region Fields [Private]

		/// <summary>
		/// <see cref="ITradingEnablementsHolder"/>.
		/// </summary>
		private readonly ITradingEnablementsHolder _tradingEnablementsHolder;

		/// <summary>
		/// <see cref="IPriceCalculatorManager"/>
		/// </summary>
		private IPriceCalculatorManager _priceCalculatorManager;

		/// <summary>
		/// <see cref="IVolumeCalculatorManager"/>
		/// </summary>
		private IVolumeCalculatorManager _volumeCalculatorManager;

		/// <summary>
		/// <see cref="IMonitorVolumeProvider"/>
		/// </summary>
		private readonly IMonitorVolumeProvider _volumeProvider;

		/// <summary>
		/// An instance of the object used to manage trading orders.
		/// </summary>
		private IOrderManagementProvider _orderManagementProvider;

		/// <summary>
		/// Symbol supervisor.
		/// </summary>
		private ISymbolSupervisor _symbolSupervisor;

		/// <summary>
		/// Map from symbol Id to bid price calculator.
		/// </summary>
		private readonly Dictionary<SymbolId, IContractCustomPriceCalculator> _symbolIdToBidPriceCalculatorMap;

		/// <summary>
		/// Map from symbol Id to ask price calculator.
		/// </summary>
		private readonly Dictionary<SymbolId, IContractCustomPriceCalculator> _symbolIdToAskPriceCalculatorMap;
		
		/// <summary>
		/// Map from symbol id to volume observers.
		/// </summary>
		private readonly Dictionary<SymbolId, IObserver<Framework.Service.CdpClientContract.ISeries<Framework.Service.CdpClientContract.Dom.VolumeData>>>
			_symbolIdToVolumeObserverMap;

		/// <summary>
		/// Map from symbol id to position quantity data observers.
		/// </summary>
		private readonly Dictionary<SymbolId, IObserver<CompositePositionQuantityData>> _positionQuantityDataObservers;

		/// <summary>
		/// Map from symbol id to trading readiness observer.
		/// </summary>
		private readonly DualMap<SymbolId, CompositeObserverStateProvider> _symbolIdToTradingReadinessStateProviderMap;

		/// <summary>
		/// An indicator of whether the object is disposed.
		/// </summary>
		private bool _isDisposed;
		#endregion

		private readonly ITradingPreferencesProvider _tradingPreferencesProvider;
		private readonly IOrdPosTrkUtility _ordPosTrkUtility;
		private IAggregatingPositionProvider _aggregatingPositionProvider;
		private IContractRootSettingsProvider _contractRootSettingsProvider;
	}
}
