/*
 * Creates and hosts position-related outputs for the trading supervisor, one per symbol and
 * trading entity pair. When a pair is added, the manager looks up the entity type and derives
 * three things from it: the order side, the position tracking day, and either a quantity output or
 * a PositionOutput<double> that wraps one of three shared converters. A PositionOutput holds an
 * observer from the aggregating position provider between Subscribe and Unsubscribe. Its Value
 * reads the observer's latest PositionData and passes it through its converter. Serialization
 * writes the base state followed by a single version byte, and Deserialize reads them back in that
 * same order.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using TradingEntityType = QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;
using PositionTrackingType = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.PositionTrackingType;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PositionManager
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    #region Position Manager

    /// <summary>
    ///     This class manages position values for the Trading Supervisor.
    /// </summary>
    internal sealed class PositionManager : TradingManagerBase<ISubscribableValueOutput>, IPositionManager
    {
        #region Constants

        // ReSharper disable once InconsistentNaming
        private const byte SERIALIZATION_VERSION = 0;

        #endregion Constants

        #region Public Methods

        /// <summary>
        ///     Creates PositionManager instance.
        /// </summary>
        /// <param name="tradingEnablementsHolder">Provider of Trading Enablements info.</param>
        /// <param name="aggregatingPositionProvider">[Required] Provider for position data.</param>
        /// <param name="symbolSupervisor">[Required] Symbol Supervisor instance.</param>
        /// <param name="scaleProvider">The scale provider of quantity.</param>
        /// <param name="contractRootSettingsProvider">[Required] Provider for contract root settings info.</param>
        /// <param name="orderSizeAndPositionFormatter">[Required] The order size and position formatter.</param>
        /// <exception cref="ArgumentNullException">Argument: symbolSupervisor is null.</exception>
        public PositionManager(ITradingEnablementsHolder tradingEnablementsHolder,
            IAggregatingPositionProvider aggregatingPositionProvider, ISymbolSupervisor symbolSupervisor,
            IScaleProvider scaleProvider, IContractRootSettingsProvider contractRootSettingsProvider,
            IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter
        ) : base(tradingEnablementsHolder, symbolSupervisor)
        {
            _tradingEnablementsHolder = QUAREVIAUtils.EnsureArgumentNotNull(tradingEnablementsHolder,
                nameof(tradingEnablementsHolder));
            _aggregatingPositionProvider = QUAREVIAUtils.EnsureArgumentNotNull(aggregatingPositionProvider,
                nameof(aggregatingPositionProvider));
            _symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, nameof(symbolSupervisor));
            _scaleProvider = QUAREVIAUtils.EnsureArgumentNotNull(scaleProvider, nameof(scaleProvider));
            _contractRootSettingsProvider =
                QUAREVIAUtils.EnsureArgumentNotNull(contractRootSettingsProvider, nameof(contractRootSettingsProvider));
            _orderSizeAndPositionFormatter = QUAREVIAUtils.EnsureArgumentNotNull(orderSizeAndPositionFormatter,
                nameof(orderSizeAndPositionFormatter));
        }

        #endregion Public Methods

        #region Overrides

        /// <summary>
        /// Outputs count as enabled only when all three conditions hold. Because of short-circuit
        /// evaluation, the account id is not examined while trading is disabled.
        /// </summary>
        protected override bool AreTradingOutputsEnabled()
        {
            return _tradingEnablementsHolder.IsTradingEnabled && _tradingEnablementsHolder.AccountId.IsValid() &&
                   _tradingEnablementsHolder.IsConnectionEstablished;
        }

        protected override void AddNewOutputs(SymbolId symbolId, TradingEntityId tradingEntityId)
        {
            // The composite key identifies one output slot, so the same symbol can carry outputs
            // for several trading entities.
            var symbolAndRow = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);

            // Adding the same symbol and entity pair a second time fails this verification instead
            // of replacing the existing output.
            QUAREVIAUtils.Verify(!TradingOutputsMap.ContainsKey(symbolAndRow),
                "Output already exists for specified symbol: {0} and trading entity id: {1}",
                symbolId, tradingEntityId);

            // The entity id must already have a type recorded in the base map before outputs are
            // added for it.
            TradingEntityType tradingEntityType = TradingEntityIdToTypeMap[tradingEntityId];
            // Each pair gets its own inner dictionary holding exactly one output, stored under key
            // 0.
            TradingOutputsMap.Add(symbolAndRow, new Dictionary<int, ISubscribableValueOutput>());
            TradingOutputsMap[symbolAndRow].Add(0, createTradingOutput(symbolId, tradingEntityType));
        }

        /// <summary>
        /// The write order is base state, then this manager's version byte, then its payload.
        /// Deserialize must consume the same sequence, or the base and manager sections will be
        /// misread.
        /// </summary>
        public override void Serialize(IBitWriter archive)
        {
            Log.Debug("[PositionManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
            QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));

            base.Serialize(archive);

            // Position Manager serialization version
            archive.WriteByte(SERIALIZATION_VERSION);
            // This writes nothing, so the manager's own section in the archive consists of the
            // version byte alone.
            serializeRecentVersion(archive);

            Log.Debug("[PositionManager.Serialize] Finished.");
        }

        /// <exception cref="SerializationException">
        ///     Unsupported serialization version.
        /// </exception>
        public override void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));

            // The base section is read first to mirror Serialize; the version byte that follows
            // belongs to this manager.
            base.Deserialize(archive);

            // Position Manager deserialization version
            byte version = archive.ReadByte();
            Log.Info("[PositionManager.Deserialize] Started. Version: {0}.", version);

            // Only version 0 is accepted, and any other byte fails verification. No further bytes
            // are read for version 0 because none were written for it.
            switch (version)
            {
                case SERIALIZATION_VERSION:
                    break;

                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
                    break;
            }

            Log.Info("[PositionManager.Deserialize] Finished.");
        }

        #endregion Overrides

        #region Private Methods

        private static void serializeRecentVersion(IBitWriter archive)
        {
        }

        /// <exception cref="InvalidOperationException">
        ///     If current entity type is not supported.
        /// </exception>
        private ISubscribableValueOutput createTradingOutput(SymbolId symbolId, TradingEntityType tradingEntityType)
        {
            // The symbol specification supplies both the root symbol used for the tracking-type
            // lookup and the full symbol passed to PositionOutput.
            SymbolSpecification symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
            PositionTrackingType positionTrackingType =
                _contractRootSettingsProvider.GetPositionTrackingType(symbolSpecification.RootSymbol);
            // Side and day are computed before the switch, so the quantity branch and the
            // converter branches receive identical values. For example,
            // InstrShortTradablePositionAvgPrice gives Sell, Tradable and _oteConverter, while
            // ProfitLost gives Empty, Open and _profitLossConverter.
            OrderSide orderSide = getOrderSide(tradingEntityType);
            PositionTrackingDay positionTrackingDay = getPositionTrackingDay(tradingEntityType);
            // The converter remains null only on the default branch. There, the unsupported type
            // is reported through Verify, which is documented to surface as
            // InvalidOperationException.
            IPositionDataConverter<OutputData<double>>? converter = null;

            switch (tradingEntityType)
            {
                default:
                    QUAREVIAUtils.Verify(false, "Invalid trading entity type: {0}.", tradingEntityType);
                    break;

                // All seven quantity types return immediately with a dedicated quantity output
                // that also receives the scale provider and the formatter. The remaining types
                // fall through to the shared PositionOutput<double> construction below.
                case TradingEntityType.InstrPosition:
                case TradingEntityType.InstrLongOpenPosition:
                case TradingEntityType.InstrLongTradablePosition:
                case TradingEntityType.InstrLongReducingIocOnlyPosition:
                case TradingEntityType.InstrShortOpenPosition:
                case TradingEntityType.InstrShortTradablePosition:
                case TradingEntityType.InstrShortReducingIocOnlyPosition:
                    return new PositionQuantityOutput(_aggregatingPositionProvider, _scaleProvider, _orderSizeAndPositionFormatter,
                        _tradingEnablementsHolder.AccountId, symbolId, symbolSpecification, positionTrackingType, orderSide,
                        positionTrackingDay);

                // All seven average-price types share _oteConverter, so they differ from one
                // another only by side and tracking day.
                case TradingEntityType.InstrPositionAvgPrice:
                case TradingEntityType.InstrLongOpenPositionAvgPrice:
                case TradingEntityType.InstrLongTradablePositionAvgPrice:
                case TradingEntityType.InstrLongReducingIocOnlyPositionAvgPrice:
                case TradingEntityType.InstrShortOpenPositionAvgPrice:
                case TradingEntityType.InstrShortTradablePositionAvgPrice:
                case TradingEntityType.InstrShortReducingIocOnlyPositionAvgPrice:
                    converter = _oteConverter;
                    break;

                // Plain ProfitLost is the only type that maps to _profitLossConverter. Being
                // neither long nor short, it resolves to OrderSide.Empty and
                // PositionTrackingDay.Open.
                case TradingEntityType.ProfitLost:
                    converter = _profitLossConverter;
                    break;

                // Consolidated and sided profit/loss types use _oteProfitLossConverter.
                // ConsolidatedInstrProfitLost, like ProfitLost, gets OrderSide.Empty and
                // PositionTrackingDay.Open.
                case TradingEntityType.ConsolidatedInstrProfitLost:
                case TradingEntityType.InstrLongOpenProfitLost:
                case TradingEntityType.InstrLongTradableProfitLost:
                case TradingEntityType.InstrLongReducingIocOnlyProfitLost:
                case TradingEntityType.InstrShortOpenProfitLost:
                case TradingEntityType.InstrShortTradableProfitLost:
                case TradingEntityType.InstrShortReducingIocOnlyProfitLost:
                    converter = _oteProfitLossConverter;
                    break;
            }

            // Only the full symbol string is handed on here, not the specification. The
            // null-forgiving operator relies on every non-default branch having assigned a
            // converter.
            return new PositionOutput<double>(converter!, _aggregatingPositionProvider,
                _tradingEnablementsHolder.AccountId, symbolSpecification.FullSymbol, positionTrackingType, orderSide,
                positionTrackingDay);
        }

        /// <summary>
        /// Every Long entity type maps to Buy and every Short entity type maps to Sell. The unsided
        /// types InstrPosition, InstrPositionAvgPrice, ProfitLost and ConsolidatedInstrProfitLost
        /// fall to Empty.
        /// </summary>
        private static OrderSide getOrderSide(TradingEntityType tradingEntityType)
        {
            switch (tradingEntityType)
            {
                case TradingEntityType.InstrLongOpenPosition:
                case TradingEntityType.InstrLongOpenPositionAvgPrice:
                case TradingEntityType.InstrLongOpenProfitLost:
                case TradingEntityType.InstrLongTradablePosition:
                case TradingEntityType.InstrLongTradablePositionAvgPrice:
                case TradingEntityType.InstrLongTradableProfitLost:
                case TradingEntityType.InstrLongReducingIocOnlyPosition:
                case TradingEntityType.InstrLongReducingIocOnlyPositionAvgPrice:
                case TradingEntityType.InstrLongReducingIocOnlyProfitLost:
                    return OrderSide.Buy;

                case TradingEntityType.InstrShortOpenPosition:
                case TradingEntityType.InstrShortOpenPositionAvgPrice:
                case TradingEntityType.InstrShortOpenProfitLost:
                case TradingEntityType.InstrShortTradablePosition:
                case TradingEntityType.InstrShortTradablePositionAvgPrice:
                case TradingEntityType.InstrShortTradableProfitLost:
                case TradingEntityType.InstrShortReducingIocOnlyPosition:
                case TradingEntityType.InstrShortReducingIocOnlyPositionAvgPrice:
                case TradingEntityType.InstrShortReducingIocOnlyProfitLost:
                    return OrderSide.Sell;

                default:
                    return OrderSide.Empty;
            }
        }

        /// <summary>
        /// Tradable and ReducingIocOnly types are matched explicitly. Everything else, including
        /// the Open variants and the unsided types, resolves to Open, so new entity types default
        /// to Open unless they are added here.
        /// </summary>
        private static PositionTrackingDay getPositionTrackingDay(TradingEntityType tradingEntityType)
        {
            switch (tradingEntityType)
            {
                case TradingEntityType.InstrLongTradablePosition:
                case TradingEntityType.InstrLongTradablePositionAvgPrice:
                case TradingEntityType.InstrLongTradableProfitLost:
                case TradingEntityType.InstrShortTradablePosition:
                case TradingEntityType.InstrShortTradablePositionAvgPrice:
                case TradingEntityType.InstrShortTradableProfitLost:
                    return PositionTrackingDay.Tradable;

                case TradingEntityType.InstrLongReducingIocOnlyPosition:
                case TradingEntityType.InstrLongReducingIocOnlyPositionAvgPrice:
                case TradingEntityType.InstrLongReducingIocOnlyProfitLost:
                case TradingEntityType.InstrShortReducingIocOnlyPosition:
                case TradingEntityType.InstrShortReducingIocOnlyPositionAvgPrice:
                case TradingEntityType.InstrShortReducingIocOnlyProfitLost:
                    return PositionTrackingDay.ReducingIocOnly;

                default:
                    return PositionTrackingDay.Open;
            }
        }

        #endregion Private Methods

        #region Fields

        /// <summary>
        /// These six instance dependencies are assigned once in the constructor and passed into
        /// each output this manager creates.
        /// </summary>
        private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly IAggregatingPositionProvider _aggregatingPositionProvider;
        private readonly IScaleProvider _scaleProvider;
        private readonly IContractRootSettingsProvider _contractRootSettingsProvider;
        private readonly IOrderSizeAndPositionFormatter _orderSizeAndPositionFormatter;
        /// <summary>
        /// The three converters are static, so a single instance of each is shared by every
        /// PositionManager and every output created from it.
        /// </summary>
        private static readonly IPositionDataConverter<OutputData<double>> _oteConverter = new OteConverter();
        private static readonly IPositionDataConverter<OutputData<double>> _profitLossConverter = new ProfitLossConverter();
        private static readonly IPositionDataConverter<OutputData<double>> _oteProfitLossConverter = new OteProfitLossConverter();

        #endregion Fields
    }

    #endregion Position Manager

    #region Profit Loss Converter

    /// <summary>
    /// Converts aggregated position data into a profit/loss output with three possible results: no
    /// value, an invalid marker, or a currency-formatted amount.
    /// </summary>
    internal sealed class ProfitLossConverter : IPositionDataConverter<OutputData<double>>
    {
        public OutputData<double>? Create(PositionData positionData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(positionData, nameof(positionData));

            // Empty position data yields null rather than an output, so consumers see no value
            // instead of a zero.
            if (PositionData.Empty.Equals(positionData))
            {
                return null;
            }

            if (!positionData.ProfitLost.HasValue)
            {
                // A missing profit/loss figure is still reported as an output. It carries
                // int.MinValue as its value and the resource invalid text for display.
                return new OutputData<double>(int.MinValue, Resource.InvalidValueText);
            }

            // The formatted text uses the decimal places supplied with the position data, so the
            // raw value and its display can differ in precision.
            return new OutputData<double>(positionData.ProfitLost.Value,
                CurrencyFormatter.Format(positionData.ProfitLost.Value, positionData.CurrencyDecimalPlaces));
        }
    }

    #endregion Profit Loss Converter

    #region Position Output

    /// <summary>
    /// Wraps one aggregating-provider subscription for a fixed combination of symbol, account,
    /// tracking type, side and day. The current observer is the only subscription state; Value and
    /// State read through it, and the converter shapes each reading.
    /// </summary>
    internal sealed class PositionOutput<T> : ISubscribableValueOutput<T>
        where T : IComparable<T>, IEquatable<T>
    {
        #region Interface methods

        /// <exception cref="ArgumentNullException">
        ///     Argument: positionDataConverter is null.
        /// </exception>
        public PositionOutput(IPositionDataConverter<OutputData<T>> positionDataConverter,
            IAggregatingPositionProvider aggregatingPositionProvider, AccountId tradingAccountId, string fullSymbol,
            PositionTrackingType positionTrackingType, OrderSide orderSide,
            PositionTrackingDay positionTrackingDay)
        {
            // All identifying parameters are captured once here, so re-subscribing after
            // Unsubscribe reuses the same symbol, account, side, day and tracking type.
            _positionDataConverter = QUAREVIAUtils.EnsureArgumentNotNull(positionDataConverter, nameof(positionDataConverter));
            _aggregatingPositionProvider =
                QUAREVIAUtils.EnsureValueNotNull(aggregatingPositionProvider, nameof(aggregatingPositionProvider));
            _tradingAccountId = QUAREVIAUtils.EnsureArgumentNotNull(tradingAccountId, nameof(tradingAccountId));
            _fullSymbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fullSymbol, nameof(fullSymbol));
            _positionTrackingType = positionTrackingType;
            _orderSide = orderSide;
            _positionTrackingDay = positionTrackingDay;
        }

        /// <summary>
        /// Returns null while unsubscribed, and also when the converter maps the latest data to
        /// null.
        /// </summary>
        public OutputData<T>? Value => getValue();

        object? ISubscribableValueOutput.Value => Value;

        public ValueRequestState State
        {
            get
            {
                // An output that was never subscribed, or has been unsubscribed, reports Closed
                // without contacting the provider.
                if (isPositionObserverReleased)
                {
                    return ValueRequestState.Closed;
                }

                // While subscribed, the status comes from the observer's current state and is
                // translated by ObserverStatusConverter.
                return ObserverStatusConverter.Convert(_positionObserver!.GetState().Status);
            }
        }

        /// <summary>
        /// Calling this a second time while already subscribed logs a warning and keeps the
        /// existing observer, so a duplicate provider subscription is never opened.
        /// </summary>
        public void Subscribe()
        {
            try
            {
                if (!isPositionObserverReleased)
                {
                    Log.Warn("[PositionOutput.Subscribe] Output already subscribed to {0}, tradingAccountId {1}, position tracking type {2}, order side {3}, position tracking day {4}. Subscription ignored.",
                        _fullSymbol, _tradingAccountId, _positionTrackingType, _orderSide, _positionTrackingDay);
                    return;
                }

                Log.Info("[PositionOutput.Subscribe] Subscribe to symbol {0}, tradingAccountId {1}, position tracking type {2}, order side {3}, position tracking day {4}.",
                    _fullSymbol, _tradingAccountId, _positionTrackingType, _orderSide, _positionTrackingDay);
                // The observer is assigned only after the provider call returns. If that call
                // throws, the output stays unsubscribed and Subscribe can be retried.
                _positionObserver = subscribePositionObserver();
            }
            catch (OrdPosTrkException e)
            {
                throw ExceptionUtils.CreateAndLog(e, nameof(PositionOutput<T>), nameof(Subscribe),
                    $"Exception during subscription on position observer.");
            }
            catch (InvalidOperationException e)
            {
                throw ExceptionUtils.CreateAndLog(e, nameof(PositionOutput<T>), nameof(Subscribe),
                    $"Invalid operation exception during subscription on position observer.");
            }
            catch (ArgumentNullException e)
            {
                throw ExceptionUtils.CreateAndLog(e, nameof(PositionOutput<T>), nameof(Subscribe),
                    $"Argument null exception during subscription on position observer.");
            }
        }

        /// <summary>
        /// Does nothing when not subscribed, so calling it repeatedly is harmless.
        /// </summary>
        public void Unsubscribe()
        {
            if (isPositionObserverReleased)
            {
                return;
            }

            // The observer is released before the field is cleared. Once the field is null, State
            // reports Closed, Value returns null, and Subscribe can open a new observer.
            _positionObserver!.Release();
            _positionObserver = null;

            Log.Info("[PositionOutput.Unsubscribe] Unsubscribed from symbol {0}, tradingAccountId {1}.", _fullSymbol,
                _tradingAccountId);
        }

        #endregion Interface methods

        #region Private Methods

        private OutputData<T>? getValue()
        {
            if (isPositionObserverReleased)
            {
                return null;
            }

            // Reads the most recent data the observer holds and hands it to the converter
            // unchanged, including an empty PositionData, which the converter decides how to
            // represent.
            PositionData positionData = _positionObserver!.GetLast();
            return _positionDataConverter.Create(positionData);
        }

        #endregion Private Methods

        #region Subscription methods

        /// <summary>
        /// Every output subscribes with these same two flags, whatever its entity type.
        /// Average-price and profit/loss variants are distinguished only by side, day and
        /// converter.
        /// </summary>
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<PositionData> subscribePositionObserver()
        {
            // ReSharper disable once InconsistentNaming
            const bool isPositionAveragePrice = false;
            const bool isOpenOnly = true;

            return _aggregatingPositionProvider.Subscribe(_fullSymbol, _tradingAccountId, _positionTrackingType,
                _orderSide, _positionTrackingDay, isPositionAveragePrice, isOpenOnly);
        }

        #endregion Subscription methods

        #region Properties

        /// <summary>
        /// Subscription state is encoded solely by whether the observer field is null; no separate
        /// flag is kept.
        /// </summary>
        private bool isPositionObserverReleased => _positionObserver == null;

        #endregion Properties

        #region Fields

        private readonly IPositionDataConverter<OutputData<T>> _positionDataConverter;
        private readonly IAggregatingPositionProvider _aggregatingPositionProvider;
        /// <summary>
        /// This field is null before the first Subscribe and again after each Unsubscribe, and it
        /// is the only mutable field in this class.
        /// </summary>
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<PositionData>? _positionObserver;

        private readonly string _fullSymbol;
        private readonly AccountId _tradingAccountId;
        private readonly PositionTrackingType _positionTrackingType;
        private readonly OrderSide _orderSide;
        private readonly PositionTrackingDay _positionTrackingDay;

        #endregion Fields
    }

    #endregion Position Output
}
