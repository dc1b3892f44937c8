/*
 * Manages value outputs whose columns are study outputs held in a TcaManager that this class
 * creates and disposes. Adding or removing columns and orders is mirrored into the TcaManager,
 * ordered so that it holds an entry for as long as the base does. Each output wraps the study
 * output the TcaManager returns for the order and column, and every column reports nullable
 * double. Serialization stores only the column ids. Deserialization first removes the current
 * columns and orders from the TcaManager, then re-adds each stored column through AddOrderEntity.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class TcaOrderValueOutputManager : OrderValueOutputManagerBase
    {
        #region Serialization
        private const byte SERIALIZATION_VERSION = 0;
        #endregion

        public TcaOrderValueOutputManager(IOrderEntityMetadataProvider orderEntityMetadataProvider,
            IStudyFactory studyFactory, string defaultSymbol)
            : base(orderEntityMetadataProvider)
        {
            TcaManager = new TcaManager(studyFactory, defaultSymbol);
        }

        public TcaManager TcaManager { get; private set; }

        /// <summary>
        /// The TcaManager learns of the column before the base registers it; RemoveOrderEntity runs
        /// the reverse order.
        /// </summary>
        public override void AddOrderEntity(ColumnTypeId orderEntityTypeId)
        {
            var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();
            TcaManager.AddOrderEntity(orderEntityType);

            base.AddOrderEntity(orderEntityTypeId);
        }

        public override void RemoveOrderEntity(ColumnTypeId orderEntityTypeId)
        {
            base.RemoveOrderEntity(orderEntityTypeId);

            var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();
            TcaManager.RemoveOrderEntity(orderEntityType);
        }

        public override void AddOrder(OrderId orderId, IOrderState orderState)
        {
            // Same pattern as for columns: the TcaManager gets the order before the base.
            TcaManager.AddOrder(orderState);

            base.AddOrder(orderId, orderState);
        }

        public override void RemoveOrder(OrderId orderId)
        {
            // The order state must be read before the base removal drops it; the indexer throws
            // for an unknown order id.
            var orderState = OrderIdToOrderStateMap[orderId];
            base.RemoveOrder(orderId);
            TcaManager.RemoveOrder(orderState.Id);
        }

        protected override IOrderValueOutput CreateOrderValueOutput(OrderId orderId,
            ColumnTypeId orderEntityTypeId, IOrderState orderState)
        {
            var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();

            // Every output for this order and column wraps the study output supplied by the
            // TcaManager.
            return new TcaValueOutput(TcaManager.GetStudyOutput(orderState, orderEntityType));
        }

        protected override OrderEntityDataType GetOrderEntityDataType(ColumnTypeId orderEntityTypeId)
        {
            // Fixed for every column, whatever its id.
            return OrderEntityDataType.NullableDouble;
        }

        #region ICustomSerializable

        public override void Serialize(IBitWriter archive)
        {
            Log.Debug("[TcaOrderValueOutputManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);

            base.Serialize(archive);
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);

            Log.Debug("[TcaOrderValueOutputManager.Serialize] Finished.");
        }

        public override void Deserialize(IBitReader archive)
        {
            // Runs before base deserialization, so the TcaManager is cleared using the columns and
            // orders the maps held before loading.
            clearTcaManager();
            base.Deserialize(archive);
            var version = archive.ReadByte();
            Log.Debug("[TcaOrderValueOutputManager.Deserialize] Started. Version: {0}.", version);

            switch (version)
            {
                case SERIALIZATION_VERSION:
                    deserializeVersion0(archive);
                    break;

                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version,
                        GetType());
                    break;
            }

            Log.Debug("[TcaOrderValueOutputManager.Deserialize] Finished.");
        }

        #endregion

        public override void Dispose()
        {
            base.Dispose();
            TcaManager.Dispose();
        }

        /// <summary>
        /// Specifications are not stored; they are rebuilt on load when each column is re-added.
        /// The layout is an int32 count followed by the column ids, inside a counted byte array.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            IBitWriter serializedTcaManager = new BitWriter();
            ArchiveUtils.WriteInt32(serializedTcaManager, ColumnTypeIdToOrderEntityTypeSpecificationMap.Count);

            foreach (var key in ColumnTypeIdToOrderEntityTypeSpecificationMap.Keys)
                key.Serialize(serializedTcaManager);

            archive.WriteCountedByteArray(serializedTcaManager.Bytes);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            IBitReader archiveTcaManager = new BitReader(archive.ReadCountedByteArray());
            var size = ArchiveUtils.ReadInt32(archiveTcaManager);

            for (var i = 0; i < size; i++)
            {
                var key = new ColumnTypeId(archiveTcaManager);
                // Goes through the overridden AddOrderEntity, so both the TcaManager and the base
                // receive the column.
                AddOrderEntity(key);
            }
        }

        private void clearTcaManager()
        {
            foreach (var columnTypeId in ColumnTypeIdToOrderEntityTypeSpecificationMap.Keys)
            {
                var orderEntityType = columnTypeId.GetColumnKey<OrderEntityType>();
                TcaManager.RemoveOrderEntity(orderEntityType);
            }

            // Removes orders from the TcaManager by their state Id; the base order map is left
            // unchanged here.
            foreach (var orderState in OrderIdToOrderStateMap.Values)
                TcaManager.RemoveOrder(orderState.Id);
        }
    }
}
