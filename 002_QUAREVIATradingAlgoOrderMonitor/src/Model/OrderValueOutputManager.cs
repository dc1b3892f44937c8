/*
 * Maps each order entity column type to the object that outputs its value, to the data type that
 * column uses, and to whether the column may be sorted, building on OrderValueOutputManagerBase.
 * The shared graphics, trading account and scale services are handed only to the outputs whose
 * constructors take them. Existing outputs are updated in place for only some entity types; for
 * the others an update leaves the output as it is. Saved state is the base class data, then a
 * version byte, then one counted byte block that lists the column type ids, and loading reads the
 * same parts in the same order and adds each column again.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderValueOutputManager : OrderValueOutputManagerBase
    {
        #region Private constants

        /// <summary>
        /// Written after the base class data; Deserialize accepts only 0, so a new value also needs
        /// a matching read branch there.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        #endregion


        #region Private fields

        private readonly IOrderGraphics _orderGraphics;
        private readonly ITradingAccountManager _tradingAccountManager;
        private readonly IScaleProvider _scaleProvider;

        #endregion


        #region Constructors

        public OrderValueOutputManager(IOrderGraphics orderGraphics,
                                       ITradingAccountManager tradingAccountManager,
                                       IScaleProvider scaleProvider,
                                       IOrderEntityMetadataProvider orderEntityMetadataProvider)
                                            : base(orderEntityMetadataProvider)
        {
            _orderGraphics = orderGraphics;
            _tradingAccountManager = tradingAccountManager;
            _scaleProvider = scaleProvider;
        }

        #endregion


        #region Public methods

        public override void Serialize(IBitWriter archive)
        {
            Log.Debug("[OrderValueOutputManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);

            // The base data is written first so that Deserialize, which reads the base data before
            // the version byte, stays in step.
            base.Serialize(archive);

            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);

            Log.Debug("[OrderValueOutputManager.Serialize] Finished.");
        }

        public override void Deserialize(IBitReader archive)
        {
            base.Deserialize(archive);

            var version = archive.ReadByte();
            Log.Debug("[OrderValueOutputManager.Deserialize] Started. Version: {0}.", version);

            if (version == 0)
            {
                deserializeVersion0(archive);
            }
            else
            {
                // Any other version is reported through QUAREVIAUtils.Verify, and no column list
                // is read.
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
            }

            Log.Debug("[OrderValueOutputManager.Deserialize] Finished.");
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Each entity type gets its own output class; Fcm and Account also receive the trading
        /// account manager, Size receives both the graphics and the scale provider, and
        /// GatewayOrderId, Symbol and AlgoStrategy receive only the order state. The guarded cases
        /// are tested in order and the first Equals match wins; a type with no case falls through
        /// to the exception.
        /// </summary>
        protected override IOrderValueOutput CreateOrderValueOutput(OrderId orderId,
                                                                    ColumnTypeId orderEntityTypeId,
                                                                    IOrderState orderState)
        {
            // The entity type is taken out of the column id with GetColumnKey; the other two
            // column-id overrides start the same way before they dispatch.
            var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();

            switch (orderEntityType)
            {
                case var _ when orderEntityType.Equals(OrderEntityType.GatewayOrderId):
                    return new GatewayOrderIdOutput(orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.Symbol):
                    return new OrderSymbolOutput(orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.Fcm):
                    return new OrderFcmOutput(_tradingAccountManager, orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.Account):
                    return new OrderAccountOutput(_tradingAccountManager, orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.Side):
                    return new OrderSideOutput(_orderGraphics, orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.Type):
                    return new OrderTypeOutput(_orderGraphics, orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.Size):
                    return new OrderSizeOutput(_orderGraphics, _scaleProvider, orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.RemainingSize):
                    return new OrderRemainingSizeOutput(_orderGraphics, orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.Status):
                    return new OrderStatusOutput(_orderGraphics, orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.Duration):
                    return new OrderDurationOutput(_orderGraphics, orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.PlaceTime):
                    return new OrderPlaceTimeOutput(_orderGraphics, orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.LastFillTime):
                    return new OrderLastFillTimeOutput(_orderGraphics, orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.AlgoStrategy):
                    return new OrderAlgoStrategyOutput(orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.SpeculationType):
                    return new OrderSpeculationTypeOutput(_orderGraphics, orderState);
                case var _ when orderEntityType.Equals(OrderEntityType.FillEffect):
                    return new OrderFillEffectOutput(_orderGraphics, orderState);
            }

            throw ExceptionUtility.Create("Invalid order entity type: {0}.", orderEntityType);
        }

        /// <summary>
        /// Groups the same fifteen entity types by the kind of value their column holds; for
        /// example Status gives Enumeration, Account gives Integer, and Size or RemainingSize give
        /// Decimal. Any type not listed throws instead of getting a default.
        /// </summary>
        protected override OrderEntityDataType GetOrderEntityDataType(ColumnTypeId orderEntityTypeId)
        {
            var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();

            switch (orderEntityType)
            {
                case var _ when orderEntityType.Equals(OrderEntityType.GatewayOrderId):
                case var _ when orderEntityType.Equals(OrderEntityType.Symbol):
                case var _ when orderEntityType.Equals(OrderEntityType.Fcm):
                case var _ when orderEntityType.Equals(OrderEntityType.AlgoStrategy):
                    return OrderEntityDataType.String;

                case var _ when orderEntityType.Equals(OrderEntityType.Side):
                case var _ when orderEntityType.Equals(OrderEntityType.Type):
                case var _ when orderEntityType.Equals(OrderEntityType.Status):
                case var _ when orderEntityType.Equals(OrderEntityType.Duration):
                case var _ when orderEntityType.Equals(OrderEntityType.SpeculationType):
                case var _ when orderEntityType.Equals(OrderEntityType.FillEffect):
                    return OrderEntityDataType.Enumeration;

                case var _ when orderEntityType.Equals(OrderEntityType.Account):
                    return OrderEntityDataType.Integer;

                case var _ when orderEntityType.Equals(OrderEntityType.Size):
                case var _ when orderEntityType.Equals(OrderEntityType.RemainingSize):
                    return OrderEntityDataType.Decimal;

                case var _ when orderEntityType.Equals(OrderEntityType.LastFillTime):
                case var _ when orderEntityType.Equals(OrderEntityType.PlaceTime):
                    return OrderEntityDataType.DateTime;
            }

            throw ExceptionUtility.Create("Unknown orderEntityType {0}.", orderEntityType);
        }

        protected override bool IsOrderEntitySortable(OrderEntityType orderEntityType)
        {
            // A deny list: of the fifteen types the factory knows, these eight are not sortable,
            // which leaves Symbol, Account, Side, Size, Status, PlaceTime and LastFillTime
            // sortable. Any entity type not named here counts as sortable.
            return orderEntityType != OrderEntityType.GatewayOrderId &&
                   orderEntityType != OrderEntityType.Duration &&
                   orderEntityType != OrderEntityType.Type &&
                   orderEntityType != OrderEntityType.RemainingSize &&
                   orderEntityType != OrderEntityType.AlgoStrategy &&
                   orderEntityType != OrderEntityType.SpeculationType &&
                   orderEntityType != OrderEntityType.FillEffect &&
                   orderEntityType != OrderEntityType.Fcm;
        }

        /// <summary>
        /// Only seven types are refreshed from the new order state: GatewayOrderId, Size,
        /// RemainingSize, Status, PlaceTime, LastFillTime and Symbol. Fcm, Account, Side, Type,
        /// Duration, AlgoStrategy, SpeculationType and FillEffect outputs are left unchanged. The
        /// existing output is looked up before the switch for every type, including those that are
        /// then skipped.
        /// </summary>
        protected override void UpdateOrderValueOutput(OrderId orderId,
                                                       ColumnTypeId orderEntityTypeId,
                                                       IOrderState orderState)
        {
            var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();
            var orderValueOutput = GetOrderValueOutput(orderId, orderEntityTypeId);

            switch (orderEntityType)
            {
                case var _ when orderEntityType.Equals(OrderEntityType.GatewayOrderId):
                    updateOutput<GatewayOrderIdOutput, string>(orderValueOutput, orderState, orderEntityType);
                    break;

                case var _ when orderEntityType.Equals(OrderEntityType.Size):
                    updateOutput<OrderSizeOutput, decimal>(orderValueOutput, orderState, orderEntityType);
                    break;

                case var _ when orderEntityType.Equals(OrderEntityType.RemainingSize):
                    updateOutput<OrderRemainingSizeOutput, decimal>(orderValueOutput, orderState, orderEntityType);
                    break;

                case var _ when orderEntityType.Equals(OrderEntityType.Status):
                    updateOutput<OrderStatusOutput, Enum>(orderValueOutput, orderState, orderEntityType);
                    break;

                case var _ when orderEntityType.Equals(OrderEntityType.PlaceTime):
                    updateOutput<OrderPlaceTimeOutput, DateTime>(orderValueOutput, orderState, orderEntityType);
                    break;
                case var _ when orderEntityType.Equals(OrderEntityType.LastFillTime):
                    updateOutput<OrderLastFillTimeOutput, DateTime>(orderValueOutput, orderState, orderEntityType);
                    break;
                case var _ when orderEntityType.Equals(OrderEntityType.Symbol):
                    updateOutput<OrderSymbolOutput, string>(orderValueOutput, orderState, orderEntityType);
                    break;
            }
        }

        /// <summary>
        /// The type parameters pair the expected output class with its value type; if the stored
        /// output is of another class, the as-cast gives null and EnsureNotNull rejects it before
        /// Update is called.
        /// </summary>
        private void updateOutput<TOutput, TOutputDataType>(IOrderValueOutput orderValueOutput,
                                                            IOrderState orderState,
                                                            OrderEntityType orderEntityType)
                                                                    where TOutput : OrderValueOutputBase<TOutputDataType>
        {
            var modelOutput = orderValueOutput as TOutput;
            ExceptionUtility.EnsureNotNull(modelOutput, "Invalid output. Entity type: {0}.", orderEntityType);
            modelOutput.Update(orderState);
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            // The id list goes into its own writer so that it can be stored as one counted byte
            // array. For example, three columns give an Int32 3 followed by three serialized ids,
            // and that buffer is written with its length in front.
            IBitWriter listArchive = new BitWriter();
            ArchiveUtils.WriteInt32(listArchive, ColumnTypeIdToOrderEntityTypeSpecificationMap.Count);

            foreach (var orderEntityTypeId in ColumnTypeIdToOrderEntityTypeSpecificationMap.Keys)
            {
                orderEntityTypeId.Serialize(listArchive);
            }

            archive.WriteCountedByteArray(listArchive.Bytes);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            // The counted block is read whole and then parsed on its own: the count first, then
            // that many column ids in the order they were written.
            IBitReader listArchive = new BitReader(archive.ReadCountedByteArray());
            var count = ArchiveUtils.ReadInt32(listArchive);

            for (var i = 0; i < count; i++)
            {
                var orderEntityTypeId = new ColumnTypeId(listArchive);
                AddOrderEntity(orderEntityTypeId);
            }
        }

        #endregion
    }
}
