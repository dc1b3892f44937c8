/*
 * Coordinates the per-symbol parts of an FX quoteboard around one shared symbol manager, which
 * assigns symbol ids and holds their specifications, plus managers for trading state, bid/ask
 * prices, auxiliary prices, positions, order properties, order sizes and order placement. Adding,
 * removing or replacing a symbol goes to the symbol manager first and then, with the same id, to
 * every other manager except order placement. Queries and user actions are forwarded to the one
 * manager that owns that concern. Trading and settings events are broadcast to the managers that
 * handle them. Persistence writes a version byte followed only by the symbol manager's state.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;
using OrderSide = QUAREVIA.Market.Domain.Data.OrderSide;

namespace QUAREVIA.Trading.FxQuoteboard.Model
{
    #region Public Methods

    /// <summary>
    /// Acts as the quoteboard API, as an archive-serializable object and as a releasable object,
    /// delegating every call to its managers.
    /// </summary>
    internal sealed class FxQuoteboardSupervisor : IFxQuoteboardSupervisor, IArchiveSerializable, IReleasable
    {
        #region Constructors

        /// <summary>
        /// Builds every manager eagerly. The adapters and providers are handed to the managers and
        /// are not kept as fields of the supervisor.
        /// </summary>
        public FxQuoteboardSupervisor(
            ICdpAdapter cdpAdapter,
            IOrdPosTrkAdapter ordPosTrkAdapter,
            IOrdPosTrkUtility ordPosTrkUtility,
            ITradingStateProvider tradingStateProvider,
            IMarketDataProvider marketDataProvider,
            ITickSizeProvider tickSizeProvider,
            IContractRootSettingsProvider contractRootSettingsProvider,
            IPriceCalculatorFactory priceCalculatorFactory,
            IAggregatingPositionProvider aggregatingPositionProvider,
            IOrderGraphics orderGraphics)
        {
            // Created first because every other manager takes it, so all of them resolve a
            // SymbolId against the same specifications.
            _symbolManager = new SymbolManager();
           // Must exist before the position, order properties, order size and placement managers,
           // which all take it as a dependency.
           this._tradingStateManager =
                new TradingStateManager(_symbolManager, ordPosTrkAdapter.OrderManagementProvider, ordPosTrkUtility,
                    tradingStateProvider);
            _priceOutputManager = new PriceOutputManager(_symbolManager, cdpAdapter, marketDataProvider, tickSizeProvider, priceCalculatorFactory);
            _auxiliaryPriceOutputManager = new AuxiliaryPriceOutputManager(_symbolManager, cdpAdapter.LabelProvider, cdpAdapter.ScaleProvider);
            _positionOutputManager = new PositionOutputManager(_symbolManager, _tradingStateManager, aggregatingPositionProvider, contractRootSettingsProvider);
            _orderPropertiesManager =
                new OrderPropertiesManager(_symbolManager, _tradingStateManager,
                    ordPosTrkAdapter.TradingPreferencesProvider, contractRootSettingsProvider,
                    ordPosTrkUtility);
            _orderSizeManager = new OrderSizeManager(_symbolManager, _tradingStateManager, ordPosTrkAdapter.TradingPreferencesProvider, cdpAdapter.ScaleProvider, orderGraphics, ordPosTrkUtility);
            // Built last because it takes the price, position, order properties and order size
            // managers. It never receives AddSymbol, RemoveSymbol or ReplaceSymbol calls from this
            // class.
            _orderPlacementManager = new OrderPlacementManager(_symbolManager, _tradingStateManager, ordPosTrkAdapter.OrderManagementProvider, ordPosTrkAdapter.TradingPreferencesProvider, 
                ordPosTrkUtility, _priceOutputManager, _positionOutputManager, _orderPropertiesManager, _orderSizeManager);
        }

        #endregion

        #region IFxQuoteboardSupervisor Implementation
        
        /// <summary>
        /// The id is assigned by the symbol manager and then passed to the other managers in a
        /// fixed order, trading state first. Changing this order changes which manager sees the new
        /// symbol first.
        /// </summary>
        public SymbolId AddSymbol(SymbolSpecification symbolSpecification)
        {
            SymbolId symbolId = _symbolManager.AddSymbol(symbolSpecification);
            _tradingStateManager.AddSymbol(symbolId);
            _priceOutputManager.AddSymbol(symbolId);
            _auxiliaryPriceOutputManager.AddSymbol(symbolId);
            _positionOutputManager.AddSymbol(symbolId);
            _orderPropertiesManager.AddSymbol(symbolId);
            _orderSizeManager.AddSymbol(symbolId);
            Log.Info($"[{nameof(FxQuoteboardSupervisor)}.{nameof(AddSymbol)}] Added symbol \"{symbolSpecification.FullSymbol}\", assigned id {symbolId}.");
            return symbolId;
        }

        /// <summary>
        /// Uses the same manager order as AddSymbol, starting with the symbol manager.
        /// </summary>
        public void RemoveSymbol(SymbolId symbolId)
        {
            _symbolManager.RemoveSymbol(symbolId);
            _tradingStateManager.RemoveSymbol(symbolId);
            _priceOutputManager.RemoveSymbol(symbolId);
            _auxiliaryPriceOutputManager.RemoveSymbol(symbolId);
            _positionOutputManager.RemoveSymbol(symbolId);
            _orderPropertiesManager.RemoveSymbol(symbolId);
            _orderSizeManager.RemoveSymbol(symbolId);
            Log.Info($"[{nameof(FxQuoteboardSupervisor)}.{nameof(RemoveSymbol)}] Removed symbol with id {symbolId}.");
        }

        /// <summary>
        /// Keeps the existing id. Only the symbol manager gets the new specification. The other
        /// managers receive just the id, and the new specification is held by the shared symbol
        /// manager they were constructed with.
        /// </summary>
        public void ReplaceSymbol(SymbolId symbolId, SymbolSpecification symbolSpecification)
        {
            _symbolManager.ReplaceSymbol(symbolId, symbolSpecification);
            _tradingStateManager.ReplaceSymbol(symbolId);
            _priceOutputManager.ReplaceSymbol(symbolId);
            _auxiliaryPriceOutputManager.ReplaceSymbol(symbolId);
            _positionOutputManager.ReplaceSymbol(symbolId);
            _orderPropertiesManager.ReplaceSymbol(symbolId);
            _orderSizeManager.ReplaceSymbol(symbolId);
            // The resolution state is logged together with the new full symbol.
            Log.Info($"[{nameof(FxQuoteboardSupervisor)}.{nameof(ReplaceSymbol)}] Replaced symbol with id {symbolId} with \"{symbolSpecification.FullSymbol}\" in state {symbolSpecification.ResolutionState}.");
        }

        public IEnumerable<SymbolId> GetSymbolIds()
        {
            return _symbolManager.GetSymbolIds();
        }

        public SymbolSpecification GetSymbolSpecification(SymbolId symbolId)
        {
            return _symbolManager.GetSymbolSpecification(symbolId);
        }

        /// <summary>
        /// Bid and ask outputs both come from the price output manager. Auxiliary prices come from
        /// a separate manager.
        /// </summary>
        public IFxQuoteboardOutput<PriceData> GetBidPriceOutput(SymbolId symbolId)
        {
            return _priceOutputManager.GetBidPriceOutput(symbolId);
        }

        public IFxQuoteboardOutput<PriceData> GetAskPriceOutput(SymbolId symbolId)
        {
            return _priceOutputManager.GetAskPriceOutput(symbolId);
        }

        public IFxQuoteboardOutput<AuxiliaryPriceData> GetAuxiliaryPriceOutput(SymbolId symbolId)
        {
            return _auxiliaryPriceOutputManager.GetAuxiliaryPriceOutput(symbolId);
        }

        public OrderSizeData GetOrderSizeData(SymbolId symbolId)
        {
            return _orderSizeManager.GetOrderSizeData(symbolId);
        }

        /// <summary>
        /// Returns the same instance on every call, and that instance is also used by the order
        /// placement manager.
        /// </summary>
        public IOrderPropertiesManager GetOrderPropertiesManager()
        {
            return _orderPropertiesManager;
        }

        /// <summary>
        /// True as soon as any one of these four managers reports pending work. The trading state,
        /// order properties, order size and placement managers are not consulted.
        /// </summary>
        public bool HasRequestsInProgress
        {
            get
            {
                return _symbolManager.HasRequestsInProgress
                    || _priceOutputManager.HasRequestsInProgress
                    || _auxiliaryPriceOutputManager.HasRequestsInProgress
                    || _positionOutputManager.HasRequestsInProgress;
            }
        }

        public bool IsTradingAllowed(SymbolId symbolId)
        {
            return _tradingStateManager.IsTradingAllowed(symbolId);
        }

        /// <summary>
        /// Custom price distance, custom price and the switch back to market price are all handled
        /// by the price output manager per symbol.
        /// </summary>
        public void IncreaseCustomPriceDistance(SymbolId symbolId)
        {
            _priceOutputManager.IncreaseCustomPriceDistance(symbolId);
        }

        public void DecreaseCustomPriceDistance(SymbolId symbolId)
        {
            _priceOutputManager.DecreaseCustomPriceDistance(symbolId);
        }

        public void SetCustomPrice(SymbolId symbolId, double price)
        {
            _priceOutputManager.SetCustomPrice(symbolId, price);
        }

        public void SwitchToMarketPrice(SymbolId symbolId)
        {
            _priceOutputManager.SwitchToMarketPrice(symbolId);
        }

        /// <summary>
        /// The total size and the iceberg visible size are passed on unchanged. Any checks on them
        /// are left to the order size manager.
        /// </summary>
        public void SetOrderSize(SymbolId symbolId, decimal orderSize, decimal icebergVisibleOrderSize)
        {
            _orderSizeManager.SetOrderSize(symbolId, orderSize, icebergVisibleOrderSize);
        }

        public void ResetOrderSizeToDefault(SymbolId symbolId)
        {
            _orderSizeManager.ResetOrderSizeToDefault(symbolId);
        }

        /// <summary>
        /// Placement draws on the price, position, order properties and order size managers that
        /// were injected at construction.
        /// </summary>
        public void PlaceOrder(SymbolId symbolId, OrderSide orderSide, OrderPlacementAction orderPlacementAction)
        {
            _orderPlacementManager.PlaceOrder(symbolId, orderSide, orderPlacementAction);
        }

        /// <summary>
        /// Takes no symbol id, so the change goes to the auxiliary price output manager as a whole.
        /// </summary>
        public void UpdateNetChangeValueType(NetChangeValueType netChangeValueType)
        {
            _auxiliaryPriceOutputManager.UpdateNetChangeValueType(netChangeValueType);
        }

        /// <summary>
        /// Trading state is updated first so that the managers built on it see the new state. The
        /// auxiliary price output and placement managers are not notified.
        /// </summary>
        public void OnTradingConnectionStatusChanged()
        {
            _tradingStateManager.OnTradingConnectionStatusChanged();
            _priceOutputManager.OnTradingConnectionStatusChanged();
            _positionOutputManager.OnTradingConnectionStatusChanged();
            _orderPropertiesManager.OnTradingConnectionStatusChanged();
            _orderSizeManager.OnTradingConnectionStatusChanged();
        }

        /// <summary>
        /// Unlike the connection and account events, the price output manager is not in this list.
        /// </summary>
        public void OnTradingEnablementChanged()
        {
            _tradingStateManager.OnTradingEnablementChanged();
            _orderPropertiesManager.OnTradingEnablementChanged();
            _positionOutputManager.OnTradingEnablementChanged();
            _orderSizeManager.OnTradingEnablementChanged();
        }

        /// <summary>
        /// Reaches the same managers, in the same order, as the connection status event.
        /// </summary>
        public void OnTradingAccountChanged()
        {
            _tradingStateManager.OnTradingAccountChanged();
            _priceOutputManager.OnTradingAccountChanged();
            _positionOutputManager.OnTradingAccountChanged();
            _orderPropertiesManager.OnTradingAccountChanged();
            _orderSizeManager.OnTradingAccountChanged();
        }

        /// <summary>
        /// Only the order properties and order size managers take trading preferences.
        /// </summary>
        public void OnTradingPreferencesChanged()
        {
            _orderPropertiesManager.OnTradingPreferencesChanged();
            _orderSizeManager.OnTradingPreferencesChanged();
        }

        /// <summary>
        /// Only the order properties manager reacts to contract root settings.
        /// </summary>
        public void OnContractRootSettingsChanged()
        {
            _orderPropertiesManager.onContractRootSettingsChanged();
        }
        #endregion

        #region IArchiveSerializable Implementation
        
        /// <summary>
        /// The archive layout is one version byte followed by the symbol manager's data. With
        /// version 0, the archive starts with the byte 0.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            Log.Info($"[{nameof(FxQuoteboardSupervisor)}.{nameof(Serialize)}] Serialize version: {SERIALIZATION_VERSION}.");
            archive.WriteByte(SERIALIZATION_VERSION);

            serializeRecentVersion(archive);
                        
            Log.Info($"[{nameof(FxQuoteboardSupervisor)}.{nameof(Serialize)}] Finish.");
        }

        public void Deserialize(IBitReader archive)
        {
            // The first byte must be the version, mirroring the write order in Serialize.
            byte version = archive.ReadByte();
            Log.Info($"[{nameof(FxQuoteboardSupervisor)}.{nameof(Deserialize)}] Deserialize version: {version}.");

            // Only the current version is accepted. Any other byte, such as 1, throws an exception
            // that is created and logged, and nothing is read into the symbol manager.
            if (version == SERIALIZATION_VERSION)
                deserializeVersion0(archive);
            else
                throw ExceptionUtility.CreateAndLog(nameof(FxQuoteboardSupervisor), nameof(Deserialize), $"Not supported serialization version {version}.");

            Log.Info($"[{nameof(FxQuoteboardSupervisor)}.{nameof(Deserialize)}] Finish.");
        }
        #endregion

        #region IReleasable Implementation
        
        /// <summary>
        /// Releases the price output, auxiliary price output, position output and trading state
        /// managers in this order. The symbol, order properties, order size and placement managers
        /// are not released here.
        /// </summary>
        public void Release()
        {
            _priceOutputManager.Release();
            _auxiliaryPriceOutputManager.Release();
            _positionOutputManager.Release();
            _tradingStateManager.Release();
        }
        #endregion

        #region Private Methods
        
        /// <summary>
        /// Writes only the symbol manager. The other managers' state is not part of the archive.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            SerializationUtils.Serialize(archive, _symbolManager);
        }

        /// <summary>
        /// Must stay the exact mirror of serializeRecentVersion for as long as
        /// SERIALIZATION_VERSION is 0.
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            SerializationUtils.Deserialize(archive, _symbolManager);
        }
        #endregion

        #region Private Constants
        
        /// <summary>
        /// Written with WriteByte, so the value has to stay within 0 to 255.
        /// </summary>
        private const int SERIALIZATION_VERSION = 0;
        #endregion

        #region Private Data Members
        
        /// <summary>
        /// All managers are readonly and set only in the constructor, so each one shares the same
        /// instances for the supervisor's whole life.
        /// </summary>
        private readonly SymbolManager _symbolManager;
        private readonly TradingStateManager _tradingStateManager;
        private readonly PriceOutputManager _priceOutputManager;
        private readonly PositionOutputManager _positionOutputManager;
        private readonly OrderPropertiesManager _orderPropertiesManager;
        private readonly OrderSizeManager _orderSizeManager;
        private readonly AuxiliaryPriceOutputManager _auxiliaryPriceOutputManager;
        private readonly OrderPlacementManager _orderPlacementManager;
        #endregion
    }
    #endregion
}
