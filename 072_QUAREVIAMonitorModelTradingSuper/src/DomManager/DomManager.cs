/*
 * Keeps one dictionary of DOM cell outputs per symbol and trading entity, keyed by distance from 0
 * up to the DOM depth. Price entities get price outputs, and volume and cumulative volume entities
 * get volume outputs. The base class calls AddNewOutputs to build each dictionary, and
 * SynchronizeOutputsCount later grows or shrinks it to match the depth manager. Two request flags
 * are pushed onto the existing distance-0 outputs when they change, and are read again whenever
 * new outputs are created. Create subscribes to custom price changes, which swap the calculator of
 * the distance-0 cumulative output; Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceComparatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisor.VolumeCalculatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

// Cyclomatic complexity reason: to keep DOM manager logic, cyclomatic complexity reaches upper acceptable limit.
namespace QUAREVIA.Monitor.Model.TradingSupervisor.DomManager
{
	/// <summary>
	/// The generic argument makes every value in the base TradingOutputsMap dictionaries an
	/// ISubscribableValueOutput; code here casts them to PriceOutput or VolumeOutput according to
	/// the entity type.
	/// </summary>
	internal sealed class DomManager: TradingManagerBase<ISubscribableValueOutput>, IDomManager, IDisposable
	{
		#region Fields
		/// <summary>
		/// Written right after the base class data and compared on read; any other stored value
		/// fails verification in Deserialize.
		/// </summary>
		private const byte SERIALIZATION_VERSION = 0;
		/// <summary>
		/// All three distances are 0, so the custom price calculator, implied volume and trade
		/// status only ever affect the first cell of each dictionary.
		/// </summary>
		private const int CUSTOM_PRICE_DISTANCE = 0;
		private const int IMPLIED_VOLUME_DISTANCE = 0;
		private const int TRADE_STATUS_DISTANCE = 0;

		private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
		private readonly ISymbolSupervisor _symbolSupervisor;
		private readonly IDomDepthManager _domDepthManager;
		private readonly IAggregatingPositionProvider _aggregatingPositionProvider;
		private readonly IMonitorVolumeProvider _volumeProvider;
		private readonly IPriceComparatorManager _priceComparatorManager;
		private readonly IPriceCalculatorManager _priceCalculatorManager;
		private readonly IVolumeCalculatorManager _volumeCalculatorManager;
		private readonly IScaleProvider _scaleProvider;
		private readonly ILabelProvider _labelProvider;
		private readonly IContractRootSettingsProvider _contractRootSettingsProvider;

		/// <summary>
		/// Read by createTradingOutput, so outputs added later by SynchronizeOutputsCount start
		/// with the same settings as the outputs already updated.
		/// </summary>
		private bool _toRequestImpliedVolume;
		private bool _toRequestTradeStatus;
		#endregion

		#region  Constructors
		/// <summary>
		/// Private, so instances come only from Create, which also attaches the custom price
		/// handler.
		/// </summary>
		private DomManager(ITradingEnablementsHolder tradingEnablementsHolder, ISymbolSupervisor symbolSupervisor, IDomDepthManager domDepthManager,
			IAggregatingPositionProvider aggregatingPositionProvider, IMonitorVolumeProvider volumeProvider, IScaleProvider scaleProvider,
			ILabelProvider labelProvider, IContractRootSettingsProvider contractRootSettingsProvider, IPriceComparatorManager priceComparatorManager,
			IPriceCalculatorManager priceCalculatorManager, IVolumeCalculatorManager volumeCalculatorManager):
			base(tradingEnablementsHolder, symbolSupervisor)
		{
			// Each dependency is checked for null before it is stored, so a missing one stops
			// construction before any field can be used.
			_tradingEnablementsHolder = tradingEnablementsHolder.EnsureArgumentNotNull("tradingEnablementsHolder");
			_symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull("symbolSupervisor");
			_domDepthManager = domDepthManager.EnsureArgumentNotNull("domDepthManager");
			_aggregatingPositionProvider = aggregatingPositionProvider.EnsureArgumentNotNull("aggregatingPositionProvider");
			_volumeProvider = volumeProvider.EnsureArgumentNotNull("volumeProvider");
			_scaleProvider = scaleProvider.EnsureArgumentNotNull("scaleProvider");
			_labelProvider = labelProvider.EnsureArgumentNotNull("labelProvider");
			_contractRootSettingsProvider = contractRootSettingsProvider.EnsureArgumentNotNull("contractRootSettingsProvider");
			_priceComparatorManager = priceComparatorManager.EnsureArgumentNotNull("priceComparatorManager");
			_priceCalculatorManager = priceCalculatorManager.EnsureArgumentNotNull("priceCalculatorManager");
			_volumeCalculatorManager = volumeCalculatorManager.EnsureArgumentNotNull("volumeCalculatorManager");
		}
		#endregion

		#region Creation
		public static DomManager Create(ITradingEnablementsHolder tradingEnablementsHolder, ISymbolSupervisor symbolSupervisor,
			IDomDepthManager domDepthManager, IAggregatingPositionProvider aggregatingPositionProvider, IMonitorVolumeProvider volumeProvider,
			IScaleProvider scaleProvider, ILabelProvider labelProvider, IContractRootSettingsProvider contractRootSettingsProvider,
			IPriceComparatorManager priceComparatorManager, IPriceCalculatorManager priceCalculatorManager,
			IVolumeCalculatorManager volumeCalculatorManager)
		{
			var domManager = new DomManager(tradingEnablementsHolder, symbolSupervisor, domDepthManager, aggregatingPositionProvider, volumeProvider,
				scaleProvider, labelProvider, contractRootSettingsProvider, priceComparatorManager, priceCalculatorManager, volumeCalculatorManager);
			// Subscribing here means every instance returned by Create reacts to custom price
			// changes until Dispose detaches the handler.
			domManager.subscribe();
			return domManager;
		}
		#endregion

		#region TradingManagerBase<ITradingOutput> impl
		protected override void AddNewOutputs(SymbolId symbolId, TradingEntityId tradingEntityId)
		{
			// The symbol and entity id together form the key of the outer map, so one symbol has a
			// separate cell dictionary for each entity.
			var symbolAndEntityPair = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);
			// A second call for the same symbol and entity fails this verification instead of
			// overwriting the existing outputs.
			QUAREVIAUtils.Verify(!TradingOutputsMap.ContainsKey(symbolAndEntityPair),
				"Output already exists for specified symbol: {0} and trading entity id: {1}", symbolId, tradingEntityId);
			TradingOutputsMap.Add(symbolAndEntityPair, new Dictionary<int, ISubscribableValueOutput>());

			// The range is inclusive: a depth of 3 creates cells 0, 1, 2 and 3, which is why
			// SynchronizeOutputsCount takes the current depth as Count - 1.
			int domDepth = _domDepthManager.GetDomDepth(symbolId);
			// The entity id must already be in the base class map, because its type decides which
			// output is built for each cell.
			TradingEntityType tradingEntityType = TradingEntityIdToTypeMap[tradingEntityId];
			addOutputsTo(TradingOutputsMap[symbolAndEntityPair], 0, domDepth, symbolId, tradingEntityType);
		}

		protected override bool AreTradingOutputsEnabled()
		{
			// This global switch is also checked by SynchronizeOutputsCount and
			// updateCumulativeVolumeCalculators before they touch any outputs.
			return _tradingEnablementsHolder.IsTradingEnabled;
		}
		#endregion

		#region ISerializable impl

		/// <summary>
		/// The base class data comes first, then the version byte, then the version body;
		/// Deserialize reads the same fields in the same order.
		/// </summary>
		public override void Serialize(IBitWriter archive)
		{
			Log.Debug("[DomManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);

			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			base.Serialize(archive);
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);

			Log.Debug("[DomManager.Serialize] Finished.");
		}

		public override void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			base.Deserialize(archive);

			// The version byte is read only after the base data, which matches the order used in
			// Serialize.
			byte serializationVersion = archive.ReadByte();
			Log.Info("[DomManager.Deserialize] Started. Version: {0}.", serializationVersion);
			if (serializationVersion != SERIALIZATION_VERSION)
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", serializationVersion, GetType());
			Log.Info("[DomManager.Deserialize] Finished.");
		}

		#endregion

		#region Public method for synchronization outputs with dom depth
		/// <summary>
		/// Does nothing while trading or the symbol is disabled. Otherwise it compares each
		/// entity's highest distance with the current DOM depth, then adds or removes cells at the
		/// far end, so cells near distance 0 are kept.
		/// </summary>
		public void SynchronizeOutputsCount(SymbolId symbolId)
		{
			if (!AreTradingOutputsEnabled() || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
			{
				return;
			}
			int domDepth = _domDepthManager.GetDomDepth(symbolId);

			foreach (var tradingEntityId in TradingEntityIdToTypeMap.Keys)
			{
				var tradingEntityType = TradingEntityIdToTypeMap[tradingEntityId];
				var symbolAndEntityPair = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);
				var outputDictionary = TradingOutputsMap[symbolAndEntityPair];
				// The keys run without gaps from 0, so the highest distance is Count - 1; four
				// entries give a current depth of 3.
				int currentDepth = outputDictionary.Count - 1;  // our dictionary is 0 based 
				// With a current depth of 3, a new depth of 5 adds cells 4 and 5, a new depth of 1
				// removes cells 2 and 3, and a new depth of 3 changes nothing.
				if (domDepth > currentDepth)
				{
					addOutputsTo(outputDictionary, currentDepth + 1, domDepth, symbolId, tradingEntityType);
				}
				else if (domDepth < currentDepth)
				{
					removeOutputs(outputDictionary, domDepth + 1, currentDepth);
				}
			}
		}
		#endregion

		#region Public methods for "operational" outputs
		/// <summary>
		/// Returns early when the value is unchanged. Otherwise it updates only the distance-0
		/// output of price and volume entities; cumulative volume entities fall to the default case
		/// and keep their setting.
		/// </summary>
		public void SetToRequestImpliedVolume(bool toRequestImpliedVolume)
		{
			if (_toRequestImpliedVolume == toRequestImpliedVolume)
				return;

			_toRequestImpliedVolume = toRequestImpliedVolume;
			foreach (var domVolumePair in TradingOutputsMap)
			{
				var tradingEntityType = TradingEntityIdToTypeMap[domVolumePair.Key.Second];
				switch (tradingEntityType)
				{
					case TradingEntityType.AskPrice:
					case TradingEntityType.BidPrice:
						// The check covers a dictionary that holds no distance-0 cell, so the cast
						// below is only tried on a cell that exists.
						if (domVolumePair.Value.ContainsKey(IMPLIED_VOLUME_DISTANCE))
						{
							// The helper re-applies the flag and the distance rule, so this value
							// matches what createTradingOutput would pass to a new output.
							bool toRequestImpliedVolumeForOutput = this.toRequestImpliedVolume(tradingEntityType, IMPLIED_VOLUME_DISTANCE);
							((PriceOutput) domVolumePair.Value[IMPLIED_VOLUME_DISTANCE]).SetToRequestImpliedVolume(toRequestImpliedVolumeForOutput);
						}

						break;
					case TradingEntityType.AskVolume:
					case TradingEntityType.BidVolume:
						if (domVolumePair.Value.ContainsKey(IMPLIED_VOLUME_DISTANCE))
						{
							bool toRequestImpliedVolumeForOutput = this.toRequestImpliedVolume(tradingEntityType, IMPLIED_VOLUME_DISTANCE);
							((VolumeOutput) domVolumePair.Value[IMPLIED_VOLUME_DISTANCE]).SetToRequestImpliedVolume(toRequestImpliedVolumeForOutput);
						}

						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Works like SetToRequestImpliedVolume, but only bid and ask price outputs carry a trade
		/// status, so volume entities are skipped.
		/// </summary>
		public void SetToRequestTradeStatus(bool toRequestTradeStatus)
		{
			if (_toRequestTradeStatus == toRequestTradeStatus)
				return;

			_toRequestTradeStatus = toRequestTradeStatus;
			foreach (var domVolumePair in TradingOutputsMap)
			{
				var tradingEntityType = TradingEntityIdToTypeMap[domVolumePair.Key.Second];
				if (tradingEntityType == TradingEntityType.AskPrice ||  tradingEntityType == TradingEntityType.BidPrice)
				{
					if (domVolumePair.Value.ContainsKey(TRADE_STATUS_DISTANCE))
					{
						((PriceOutput) domVolumePair.Value[TRADE_STATUS_DISTANCE]).SetToRequestTradeStatus(this.toRequestTradeStatus(TRADE_STATUS_DISTANCE));
					}
				}
			}
		}
		#endregion

		#region IDisposable impl

		/// <summary>
		/// Only detaches the custom price handler; the outputs already built stay in the map.
		/// </summary>
		public void Dispose()
		{
			_priceCalculatorManager.CustomPriceChanged -= onPriceCalculatorManagerCustomPriceChanged;
		}
		#endregion

		#region Subscription helpers
		private void subscribe()
		{
			_priceCalculatorManager.CustomPriceChanged += onPriceCalculatorManagerCustomPriceChanged;
		}
		
		/// <summary>
		/// The event data pairs the symbol (First) with the side (Second) whose custom price
		/// changed.
		/// </summary>
		private void onPriceCalculatorManagerCustomPriceChanged(object sender, DataEventArgs<TypedPair<SymbolId, PriceType>> e)
		{
			updateCumulativeVolumeCalculators(e.Data.First, e.Data.Second);	
		}		
		#endregion

		#region Private helper methods

		// Factory method violation warning reason: We are widely using trading entity type to detect correct output type.
		// We want to keep creation logic in one place, it means that we also want to keep all information in one place
		private ISubscribableValueOutput createTradingOutput(TradingEntityType tradingEntityType, SymbolId symbolId, int distance)
		{
			// The price type is resolved before the switch, so an unsupported entity type already
			// fails verification in getPriceType. The contract price calculator is fetched for
			// every type but passed only to volume outputs.
			PriceType priceType = getPriceType(tradingEntityType);
			var contractCustomPriceCalculator = _priceCalculatorManager.GetContractPriceCalculator(symbolId, priceType);

			switch (tradingEntityType)
			{
				case TradingEntityType.BidPrice:				
				case TradingEntityType.AskPrice:
					// A price output needs the root symbol's position tracking type and whether
					// prices increase with distance on this side.
					var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
					PositionTrackingType positionTrackingType = _contractRootSettingsProvider.GetPositionTrackingType(symbolSpecification.RootSymbol);
					bool isPriceIncreasedWithDistance = _priceComparatorManager.GetPriceComparator(symbolId).IsPriceIncreasedWithDistance(priceType);
					// The account id and connection state are read now, so each output receives
					// the values current at its creation.
					return new PriceOutput(_priceCalculatorManager, symbolId, priceType, _symbolSupervisor, distance, 
						_aggregatingPositionProvider, _tradingEnablementsHolder.AccountId, _tradingEnablementsHolder.IsConnectionEstablished,
						_scaleProvider, _labelProvider, positionTrackingType, toRequestImpliedVolume(tradingEntityType, distance),
						isPriceIncreasedWithDistance, toRequestTradeStatus(distance));
				case TradingEntityType.BidVolume:
					// Bid and ask volume outputs use the standard calculator for their own side
					// rather than a cumulative one.
					var bidVolumeCalculator = _volumeCalculatorManager.GetStandardVolumeCalculator(symbolId, PriceType.Bid);
					return new VolumeOutput(contractCustomPriceCalculator, _volumeProvider, bidVolumeCalculator, symbolId, 
						distance, _labelProvider, toRequestImpliedVolume(tradingEntityType, distance), _symbolSupervisor, priceType, _scaleProvider);
				case TradingEntityType.AskVolume:
					var askVolumeCalculator = _volumeCalculatorManager.GetStandardVolumeCalculator(symbolId, PriceType.Ask);
					return new VolumeOutput(contractCustomPriceCalculator, _volumeProvider, askVolumeCalculator, symbolId, 
						distance, _labelProvider, toRequestImpliedVolume(tradingEntityType, distance), _symbolSupervisor, priceType, _scaleProvider);
				case TradingEntityType.CumulativeBidVolume:
				case TradingEntityType.CumulativeAskVolume:
				{
					// The calculator depends on whether the side has a custom price and on the
					// distance; see getCumulativeVolumeCalculator.
					var cumulativeVolumeCalculator = getCumulativeVolumeCalculator(symbolId, tradingEntityType, priceType, distance);
					return new VolumeOutput(contractCustomPriceCalculator, _volumeProvider, cumulativeVolumeCalculator,
						symbolId, distance, _labelProvider, toRequestImpliedVolume(tradingEntityType, distance), _symbolSupervisor, priceType, _scaleProvider);
				}
			}
			// Reached only for an entity type outside the cases above, after which null is
			// returned.
			QUAREVIAUtils.Verify(false, "Invalid trading entity type: {0}.", tradingEntityType);
			return null;
		}

		/// <summary>
		/// Returns true only when the flag is on, the distance is 0 and the entity is a bid or ask
		/// price or volume. Cumulative volumes always get false; for example, an AskVolume cell at
		/// distance 1 gets false even with the flag on.
		/// </summary>
		private bool toRequestImpliedVolume(TradingEntityType tradingEntityType, int distance)
		{
			if (!_toRequestImpliedVolume || distance != IMPLIED_VOLUME_DISTANCE)
				return false;
			
			if (tradingEntityType == TradingEntityType.BidVolume ||
			    tradingEntityType == TradingEntityType.AskVolume ||
			    tradingEntityType == TradingEntityType.AskPrice ||
			    tradingEntityType == TradingEntityType.BidPrice)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Applies the flag to the distance-0 cell only; other cells never request the trade
		/// status.
		/// </summary>
		private bool toRequestTradeStatus(int distance)
		{
			return _toRequestTradeStatus && distance == TRADE_STATUS_DISTANCE;
		}

		/// <summary>
		/// Each of the six supported entity types maps to its side; any other type fails
		/// verification and returns the default PriceType.
		/// </summary>
		private static PriceType getPriceType(TradingEntityType tradingEntityType)
		{
			switch (tradingEntityType)
			{
				case TradingEntityType.BidPrice:
				case TradingEntityType.BidVolume:
				case TradingEntityType.CumulativeBidVolume:
					return PriceType.Bid;

				case TradingEntityType.AskPrice:
				case TradingEntityType.AskVolume:
				case TradingEntityType.CumulativeAskVolume:
					return PriceType.Ask;
			}
			QUAREVIAUtils.Verify(false, "Incorrect trading entity type: {0}.", tradingEntityType);
			return default(PriceType);
		}

		private IVolumeCalculator getCumulativeVolumeCalculator(SymbolId symbolId, TradingEntityType tradingEntityType, PriceType priceType, int distance)
		{
			// Asked on every call, so the choice below follows the current custom price state
			// rather than the state when the output was built.
			bool hasCustomPrice = _priceCalculatorManager.HasCustomPrice(symbolId, priceType);
			switch (tradingEntityType)
			{
				// Cumulative volume calculator is the first data aggregator and configured to calculate valid data for custom price only for one specific DOM cell,
				// This cell corresponds to custom price. Each custom price change requires complete rebuild of cumulative volume calculator.
				// Note: Additional info and design details can be found in task #33461840, [9/10] Please provide design.
				// On other "non-customprice" cells (like "zero distance" to custom price) we are fully opened and validate every value update by reward price comparison.
				// To improve cumulative volume calculators overall performance, we are keeping single instance for every symbol and price type.
				// But in situation with custom price it means that if we will update custom price, cumulative volume calculator will be recalculated for this specific cell.
				// If some other cell will request cumulative volume output before calculation will done, it will not receive it's value until calculation is complete.
				// Anyway, its better to reinitialized cumulative volume calculator in background (before new custom price was become actual).
				case TradingEntityType.CumulativeAskVolume:
					// With a custom ask price, cell 0 gets the custom price calculator while cell
					// 2 gets the shared one; without a custom price, every cell gets the shared
					// calculator.
					if (hasCustomPrice && distance == CUSTOM_PRICE_DISTANCE)
						return _volumeCalculatorManager.GetCustomPriceCumulativeVolumeCalculator(symbolId, PriceType.Ask);
					return _volumeCalculatorManager.GetCumulativeVolumeCalculator(symbolId, PriceType.Ask);

				case TradingEntityType.CumulativeBidVolume:
					if (hasCustomPrice && distance == CUSTOM_PRICE_DISTANCE)
						return _volumeCalculatorManager.GetCustomPriceCumulativeVolumeCalculator(symbolId, PriceType.Bid);
					return _volumeCalculatorManager.GetCumulativeVolumeCalculator(symbolId, PriceType.Bid);
				default:
					QUAREVIAUtils.Verify(false, "Invalid trading entity type: {0}.", tradingEntityType);
					return null;
			}
		}

		/// <summary>
		/// Runs on each custom price change. Only the cumulative entity on the changed side is
		/// touched, and only its distance-0 cell is replaced, because that is the cell tied to the
		/// custom price.
		/// </summary>
		private void updateCumulativeVolumeCalculators(SymbolId symbolId, PriceType priceType)
		{
			if (!AreTradingOutputsEnabled() || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
				return;

			foreach (TradingEntityId tradingEntityId in TradingEntityIdToTypeMap.Keys)
			{
				TradingEntityType tradingEntityType = TradingEntityIdToTypeMap[tradingEntityId];
				if (tradingEntityType != TradingEntityType.CumulativeAskVolume && tradingEntityType != TradingEntityType.CumulativeBidVolume)
					continue;
				if (tradingEntityType == TradingEntityType.CumulativeAskVolume && priceType != PriceType.Ask)
					continue;
				if (tradingEntityType == TradingEntityType.CumulativeBidVolume &&  priceType != PriceType.Bid)
					continue;
				var symbolAndEntityPair = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);

				var volumeOutput = TradingOutputsMap[symbolAndEntityPair];
				// Passing distance 0 makes this choose the custom price calculator while a custom
				// price exists and the shared one after it is removed.
				var volumeCalculator = getCumulativeVolumeCalculator(symbolId, tradingEntityType, priceType, CUSTOM_PRICE_DISTANCE);

				((VolumeOutput) volumeOutput[CUSTOM_PRICE_DISTANCE]).UpdateVolumeCalculator(volumeCalculator);
				Log.Debug("[DomManager.updateCumulativeVolumeCalculators] Cumulative volume calculator has been updated for symbol Id: {0}" +
					" and price type: {1}. New calculator has type: {2}.", symbolId, priceType, volumeCalculator.GetType());
			}
		}

		private void addOutputsTo(IDictionary<int, ISubscribableValueOutput> outputDictionary, int domDepthFrom, 
			int domDepthTo, SymbolId symbolId, TradingEntityType entityType)
		{
			// Both bounds are inclusive; when the start is greater than the end, nothing is added.
			for (int index = domDepthFrom; index <= domDepthTo; index++)
			{
				outputDictionary.Add(index, createTradingOutput(entityType, symbolId, index));
			}
		}

		/// <summary>
		/// Both bounds are inclusive, matching addOutputsTo, so removing from depth + 1 to the
		/// current depth leaves cells 0 through depth in place.
		/// </summary>
		private static void removeOutputs(IDictionary<int, ISubscribableValueOutput> outputDictionary, int domDepthFrom, int domDepthTo)
		{
			for (int index = domDepthFrom; index <= domDepthTo; index++)
			{
				outputDictionary.Remove(index);
			}
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
		}
		#endregion
	}
}
