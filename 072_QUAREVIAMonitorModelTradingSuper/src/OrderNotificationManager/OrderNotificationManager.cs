/*
 * Keeps, for each pair of symbol and trading entity, a dictionary of order-value outputs keyed by
 * distance from the market, from 0 up to the symbol's DOM depth inclusive. Distance 0 always holds
 * a MarketOrderValueOutput, and every other distance holds an OrderValueOutput. For each distance,
 * a calculation mode is chosen from the custom price, the depth mode and whether it is the last
 * row. That mode then picks the filter and the calculator. A change in DOM depth reshapes the
 * dictionaries through SynchronizeOutputsCount, and a custom-price change refreshes only distance
 * 0. The all-accounts flag is saved and restored through serialization.
 */
using QUAREVIA.Framework.Core.Cache;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
	internal sealed class OrderNotificationManager : TradingManagerBase<ISubscribableValueOutput>, IOrderNotificationManager
	{
		private const byte SERIALIZATION_VERSION = 1;

		private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
		private readonly ISymbolSupervisor _symbolSupervisor;
		private readonly IDomDepthManager _domDepthManager;
		private readonly IPriceCalculatorManager _priceCalculatorManager;
		private readonly IWorkingOrderProvider _workingOrderProvider;
		private readonly IOrderGraphics _orderGraphics;
		private readonly IOrdPosTrkUtility _ordPosTrkUtility;
		private readonly IOrderFilterFactory _orderFilterFactory;
		private readonly IOrderSizeAndPositionFormatter _orderSizeAndPositionFormatter;

		/// <summary>
		/// Read when outputs are built, to pick all accounts or only the enabled account for the
		/// order filter data.
		/// </summary>
		private bool _workingOrdersForAllAccountsMode;

		private OrderNotificationManager(
			ITradingEnablementsHolder tradingEnablementsHolder,
			ISymbolSupervisor symbolSupervisor,
			IDomDepthManager domDepthManager,
			IPriceCalculatorManager priceCalculatorManager,
			IWorkingOrderProvider workingOrderProvider,
			IOrderGraphics orderGraphics,
			IOrdPosTrkUtility ordPosTrkUtility,
			IOrderFilterFactory orderFilterFactory,
			IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter)
			: base(tradingEnablementsHolder, symbolSupervisor)
		{
			_tradingEnablementsHolder = QUAREVIAUtils.EnsureArgumentNotNull(tradingEnablementsHolder, "tradingEnablementsHolder");
			_symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
			_domDepthManager = QUAREVIAUtils.EnsureArgumentNotNull(domDepthManager, "domDepthManager");
			_priceCalculatorManager = QUAREVIAUtils.EnsureArgumentNotNull(priceCalculatorManager, "priceCalculatorManager");
			_workingOrderProvider = QUAREVIAUtils.EnsureArgumentNotNull(workingOrderProvider, "workingOrderProvider");
			_orderGraphics = QUAREVIAUtils.EnsureArgumentNotNull(orderGraphics, "orderGraphics");
			_ordPosTrkUtility = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");
			_orderFilterFactory = QUAREVIAUtils.EnsureArgumentNotNull(orderFilterFactory, "orderFilterFactory");
			_orderSizeAndPositionFormatter = QUAREVIAUtils.EnsureArgumentNotNull(orderSizeAndPositionFormatter, "orderSizeFormatter");
			_workingOrdersForAllAccountsMode = false;
		}

		/// <summary>
		/// The constructor is private, so every instance passes through here and gets subscribed to
		/// custom-price changes. Dispose undoes that subscription.
		/// </summary>
		public static OrderNotificationManager Create(
			ITradingEnablementsHolder tradingEnablementsHolder,
			ISymbolSupervisor symbolSupervisor,
			IDomDepthManager domDepthManager,
			IPriceCalculatorManager priceCalculatorManager,
			IWorkingOrderProvider workingOrderProvider,
			IOrderGraphics orderGraphics,
			IOrdPosTrkUtility ordPosTrkUtility,
			IOrderFilterFactory orderFilterFactory,
			IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter)
		{
			var orderNotificationManager =
				new OrderNotificationManager(
					tradingEnablementsHolder,
					symbolSupervisor,
					domDepthManager,
					priceCalculatorManager,
					workingOrderProvider,
					orderGraphics,
					ordPosTrkUtility,
					orderFilterFactory,
					orderSizeAndPositionFormatter);

			orderNotificationManager.subscribe();

			return orderNotificationManager;
		}

		#region ** overrided methods **

		protected override void AddNewOutputs(
			SymbolId symbolId,
			TradingEntityId tradingEntityId)
		{
			// A depth of N gives N+1 outputs, at indices 0 through N. For example, a depth of 4
			// creates distances 0 to 4.
			var enablementsKey =
				new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);

			// Adding twice for one symbol and entity pair fails this check instead of overwriting
			// the dictionary.
			QUAREVIAUtils.Verify(
				!TradingOutputsMap.ContainsKey(enablementsKey),
				"Output already exists for specified symbol: {0} and trading entity id: {1}",
				symbolId,
				tradingEntityId);

			TradingOutputsMap.Add(
				enablementsKey,
				new Dictionary<int, ISubscribableValueOutput>());

			var domDepth = _domDepthManager.GetDomDepth(symbolId);
			var tradingEntityType = TradingEntityIdToTypeMap[tradingEntityId];

			addOutputsTo(TradingOutputsMap[enablementsKey], 0, domDepth, symbolId, tradingEntityType);
		}

		protected override bool AreTradingOutputsEnabled()
		{
			// All three conditions must hold. SynchronizeOutputsCount and the custom-price handler
			// do nothing otherwise.
			return
				_tradingEnablementsHolder.IsTradingEnabled &&
				_tradingEnablementsHolder.AccountId.IsValid() &&
				_tradingEnablementsHolder.IsConnectionEstablished;
		}

		public override void Serialize(IBitWriter archive)
		{
			Log.Debug(
				"[OrderNotificationManager.Serialize] Started. Version: {0}.",
				SERIALIZATION_VERSION);

			archive.VerifyArgumentNotNull(nameof(archive));

			// The base data is written first, then this type's version byte, then its own fields.
			// Deserialize reads them back in the same order.
			base.Serialize(archive);

			archive.WriteByte(SERIALIZATION_VERSION);

			serializeRecentVersion(archive);

			Log.Debug("[OrderNotificationManager.Serialize] Finished.");
		}

		public override void Deserialize(IBitReader archive)
		{
			archive.VerifyArgumentNotNull(nameof(archive));

			base.Deserialize(archive);

			var version = archive.ReadByte();

			Log.Info("[OrderNotificationManager.Deserialize] Started. Version: {0}.", version);

			switch (version)
			{
				// Streams of version 0 carry no flag, so the current value of the field is kept.
				case 0:
					break;

				case 1:
					_workingOrdersForAllAccountsMode = archive.ReadBool();
					break;

				default:
					QUAREVIAUtils.Verify(
						false,
						"Not supported serialization version {0} of type {1}.",
						version,
						GetType());
					break;
			}

			Log.Info("[OrderNotificationManager.Deserialize] Finished.");
		}

		#endregion

		/// <summary>
		/// Resizes each entity's dictionary to depth+1 entries. It also recomputes the mode of the
		/// entries that stay, because the last row's mode depends on the depth. Example: entries
		/// 0..5 with a new depth of 3 give commonCount 3, so 0..3 are updated and 4..5 are removed.
		/// A new depth of 8 updates 0..5, so that 5 loses NearestOutOfView, and then adds 6..8.
		/// </summary>
		public void SynchronizeOutputsCount(SymbolId symbolId)
		{
			if (
				!AreTradingOutputsEnabled() ||
				!_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
			{
				return;
			}

			var domDepth = _domDepthManager.GetDomDepth(symbolId);

			foreach (var tradingEntityId in TradingEntityIdToTypeMap.Keys)
			{
				var tradingEntityType = TradingEntityIdToTypeMap[tradingEntityId];
				var enablementsKey =
					new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);

				// The indexer expects an entry for every known entity of an enabled symbol, as
				// AddNewOutputs creates.
				var outputDictionary = TradingOutputsMap[enablementsKey];
				var outputLastIndex = outputDictionary.Count - 1;

				var commonCount = Math.Min(domDepth, outputLastIndex);

				updateOutputs(outputDictionary, tradingEntityType, symbolId, commonCount, domDepth);

				if (domDepth > outputLastIndex)
				{
					addOutputsTo(outputDictionary, outputLastIndex + 1, domDepth, symbolId, tradingEntityType);
				}
				else if (domDepth < outputLastIndex)
				{
					removeOutputs(outputDictionary, domDepth + 1, outputLastIndex);
				}
			}
		}

		public bool WorkingOrdersForAllAccountsMode
		{
			get
			{
				return _workingOrdersForAllAccountsMode;
			}
			set
			{
				// An unchanged value returns early, so outputs are refreshed only on a real
				// switch.
				if (_workingOrdersForAllAccountsMode == value)
				{
					return;
				}

				_workingOrdersForAllAccountsMode = value;

				UpdateAllOutputsState();
			}
		}

		public void Dispose()
		{
			_priceCalculatorManager.CustomPriceChanged -= onPriceCalculatorManagerCustomPriceChanged;
		}

		#region ** private methods **

		/// <summary>
		/// Distance 0 gets extra parts: a second filter in NearestOutput mode for inside-market
		/// orders, and a filter and calculator for the total working size.
		/// </summary>
		private OrderValueOutputBase createOrderValueOutput(
			TradingEntityType tradingEntityType,
			PriceType priceType,
			SymbolId symbolId,
			string fullSymbol,
			int distance,
			int domDepth)
		{
			var orderValueCalculationMode =
				getOrderValueCalculationMode(
					symbolId,
					distance,
					domDepth,
					priceType);

			var filter =
				_orderFilterFactory
					.GetWorkingOrdersFilter(
						symbolId,
						orderValueCalculationMode);

			var orderValueCalculator =
				getOrderValueCalculator(
					tradingEntityType,
					orderValueCalculationMode);

			var orderFilterData =
				new OrderFilterData(
					_workingOrdersForAllAccountsMode
						? AccountCollection.FromAllAccounts()
						: AccountCollection.FromAccount(_tradingEnablementsHolder.AccountId),
					fullSymbol,
					null,
					null,
					OrderStatusFilter.OpenOrders);

			if (distance == 0)
			{
				var insideMarketOrdersOrdersFilter =
					_orderFilterFactory
						.GetWorkingOrdersFilter(
							symbolId,
							OrderValueCalculationMode.NearestOutput);

				IOrderValueCalculator<InsideMarketWorkingOrderData> insideMarketWorkingOrderCalculator =
					new InsideMarketWorkingOrderCalculator(_orderGraphics);

				var totalWorkingOrderSizeFilter =
					getTotalOrdersSizeFilter(
						symbolId,
						filter,
						orderValueCalculationMode);

				IOrderValueCalculator<decimal> totalOrdersSizeCalculator =
					new TotalWorkingOrderSizeCalculator();

				return
					new MarketOrderValueOutput(
						filter,
						orderValueCalculator,
						insideMarketOrdersOrdersFilter,
						insideMarketWorkingOrderCalculator,
						totalWorkingOrderSizeFilter,
						totalOrdersSizeCalculator,
						_workingOrderProvider,
						_priceCalculatorManager,
						_orderSizeAndPositionFormatter,
						orderFilterData,
						symbolId,
						distance,
						priceType);
			}

			return
				new OrderValueOutput(
					filter,
					orderValueCalculator,
					_workingOrderProvider,
					_priceCalculatorManager,
					_orderSizeAndPositionFormatter,
					orderFilterData,
					symbolId,
					distance,
					priceType);
		}

		/// <summary>
		/// The entity type picks between plain working size and working-with-filled size. The
		/// NearestOutOfView mode then wraps that choice in a
		/// NearestOutOfViewWorkingOrderCalculator, which gets the inner calculator.
		/// </summary>
		private IOrderValueCalculator<WorkingOrdersData> getOrderValueCalculator(
			TradingEntityType tradingEntityType,
			OrderValueCalculationMode orderValueCalculationMode)
		{
			IOrderValueCalculator<WorkingOrdersData> orderValueCalculator = null;
			switch (tradingEntityType)
			{
				case TradingEntityType.WorkingOrderDomAskPrice:
				case TradingEntityType.WorkingOrderDomBidPrice:
					orderValueCalculator =
						new WorkingOrderSizeCalculator(
							_tradingEnablementsHolder,
							_orderGraphics,
							_ordPosTrkUtility);
					break;

				case TradingEntityType.WorkingWithFilledDomAskPrice:
				case TradingEntityType.WorkingWithFilledDomBidPrice:
					orderValueCalculator =
						new WorkingWithFilledOrderSizeCalculator(
							_tradingEnablementsHolder,
							_orderGraphics,
							_ordPosTrkUtility);
					break;

				default:
					QUAREVIAUtils.Verify(
						false,
						"Invalid trading entity type: {0}.",
						tradingEntityType);
					break;
			}

			if (orderValueCalculationMode == OrderValueCalculationMode.NearestOutOfView)
			{
				orderValueCalculator =
					new NearestOutOfViewWorkingOrderCalculator(
						_orderGraphics,
						orderValueCalculator);
			}

			return orderValueCalculator;
		}

		/// <summary>
		/// The total size is always counted over infinite depth. The given filter is reused when it
		/// is already in that mode; otherwise a new one is requested.
		/// </summary>
		private IOrderFilter getTotalOrdersSizeFilter(
			SymbolId symbolId,
			IOrderFilter orderFilter,
			OrderValueCalculationMode orderValueCalculationMode)
		{
			switch (orderValueCalculationMode)
			{
				case OrderValueCalculationMode.InfiniteDepth:
					return orderFilter;

				default:
					return
						_orderFilterFactory
							.GetWorkingOrdersFilter(
								symbolId,
								OrderValueCalculationMode.InfiniteDepth);
			}
		}

		/// <summary>
		/// Only the four working-order DOM types map to a side. Any other type throws.
		/// </summary>
		private static PriceType getPriceType(TradingEntityType tradingEntityType)
		{
			switch (tradingEntityType)
			{
				case TradingEntityType.WorkingOrderDomBidPrice:
				case TradingEntityType.WorkingWithFilledDomBidPrice:
					return PriceType.Bid;

				case TradingEntityType.WorkingOrderDomAskPrice:
				case TradingEntityType.WorkingWithFilledDomAskPrice:
					return PriceType.Ask;

				default:
					throw
						ExceptionUtils
							.CreateAndLog(
								"OrderNotificationManager",
								"getPriceType",
								"Invalid trading entity type: {0}.",
								tradingEntityType);
			}
		}

		/// <summary>
		/// The order of checks matters. A custom price at distance 0 wins over custom depth, and
		/// custom depth wins over the last-row rule. Example: at depth 5 without custom depth,
		/// distance 5 gets NearestOutOfView and distances 1 to 4 get OutputCustomPrice. At depth 0
		/// without a custom price, distance 0 is the last row and gets NearestOutOfView.
		/// </summary>
		private OrderValueCalculationMode getOrderValueCalculationMode(
			SymbolId symbolId,
			int distance,
			int domDepth,
			PriceType priceType)
		{
			if (
				distance == 0 &&
				_priceCalculatorManager.HasCustomPrice(symbolId, priceType))
			{
				return OrderValueCalculationMode.OutputCustomPrice;
			}

			if (_domDepthManager.GetDomDepthMode(symbolId) == DomDepthMode.CustomDepth)
			{
				return OrderValueCalculationMode.InfiniteDepth;
			}

			if (distance == domDepth)
			{
				return OrderValueCalculationMode.NearestOutOfView;
			}

			return OrderValueCalculationMode.OutputCustomPrice;
		}

		private void updateOutputs(
			IDictionary<int, ISubscribableValueOutput> outputDictionary,
			TradingEntityType tradingEntityType,
			SymbolId symbolId,
			int distanceTo,
			int newDepth)
		{
			var priceType = getPriceType(tradingEntityType);

			// distanceTo is an inclusive bound. Checking Count as well keeps the indexer inside
			// the existing entries when the bound is larger.
			for (int index = 0; index <= distanceTo && index < outputDictionary.Count; index++)
			{
				var orderValueOutput = outputDictionary[index] as OrderValueOutputBase;

				// Outputs of other types are left as they are.
				if (orderValueOutput == null)
				{
					continue;
				}

				var orderValueCalculationMode =
					getOrderValueCalculationMode(symbolId, index, newDepth, priceType);

				var filter =
					_orderFilterFactory
						.GetWorkingOrdersFilter(symbolId, orderValueCalculationMode);

				var orderValueCalculator =
					getOrderValueCalculator(tradingEntityType, orderValueCalculationMode);

				if (index == 0)
				{
					// Index 0 is assumed to be a MarketOrderValueOutput, so it alone has a
					// total-size filter to refresh. This cast throws if it is not.
					var marketOrderValueOutput = (MarketOrderValueOutput)orderValueOutput;

					var totalWorkingOrderSizeFilter =
						getTotalOrdersSizeFilter(symbolId, filter, orderValueCalculationMode);

					marketOrderValueOutput.UpdateTotalOrdersSizeFilter(totalWorkingOrderSizeFilter);
				}

				orderValueOutput.UpdateFilter(filter);
				orderValueOutput.UpdateCalculator(orderValueCalculator);
			}
		}

		/// <summary>
		/// Both bounds are inclusive. domDepthTo is also passed as the depth, so the entry at
		/// domDepthTo becomes the last row.
		/// </summary>
		private void addOutputsTo(
			IDictionary<int, ISubscribableValueOutput> outputDictionary,
			int domDepthFrom,
			int domDepthTo,
			SymbolId symbolId,
			TradingEntityType entityType)
		{
			var fullSymbol =
				_symbolSupervisor
					.GetSymbolSpecification(symbolId)
					.FullSymbol;

			var priceType = getPriceType(entityType);

			for (int domDepth = domDepthFrom; domDepth <= domDepthTo; domDepth++)
			{
				outputDictionary.Add(
					domDepth,
					createOrderValueOutput(
						entityType,
						priceType,
						symbolId,
						fullSymbol,
						domDepth,
						domDepthTo));
			}
		}

		/// <summary>
		/// Both bounds are inclusive. Keys that are missing are passed to Remove unchanged.
		/// </summary>
		private static void removeOutputs(
			IDictionary<int, ISubscribableValueOutput> outputDictionary,
			int domDepthFrom,
			int domDepthTo)
		{
			for (int domDepth = domDepthFrom; domDepth <= domDepthTo; domDepth++)
			{
				outputDictionary.Remove(domDepth);
			}
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
			archive.WriteBool(_workingOrdersForAllAccountsMode);
		}

		private void subscribe()
		{
			_priceCalculatorManager.CustomPriceChanged += onPriceCalculatorManagerCustomPriceChanged;
		}

		/// <summary>
		/// Only distance 0's mode depends on the custom price, so updateOutputs is limited to index
		/// 0 for each entity of the symbol.
		/// </summary>
		private void onPriceCalculatorManagerCustomPriceChanged(object sender, DataEventArgs<TypedPair<SymbolId, PriceType>> e)
		{
			var symbolId = e.Data.First;

			if (!AreTradingOutputsEnabled() ||
				!_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
			{
				return;
			}

			var domDepth = _domDepthManager.GetDomDepth(symbolId);

			foreach (var tradingEntityId in TradingEntityIdToTypeMap.Keys)
			{
				var tradingEntityType = TradingEntityIdToTypeMap[tradingEntityId];
				var enablementsKey =
					new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);

				var outputDictionary = TradingOutputsMap[enablementsKey];

				updateOutputs(outputDictionary, tradingEntityType, symbolId, 0, domDepth);
			}
		}

		#endregion
	}
}
