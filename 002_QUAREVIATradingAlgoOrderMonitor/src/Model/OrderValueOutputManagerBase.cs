/*
 * Keeps a grid of value outputs, one for each pair of tracked order and registered column type.
 * One map holds the rows: order id to the latest order state. Another holds the columns: column
 * type id to its specification. A third holds the outputs, keyed by order id and OrderEntityType,
 * which derived classes build in CreateOrderValueOutput. Adding a column creates outputs for every
 * existing order, and adding an order creates one for every column, so the grid stays complete in
 * either order. Serialization writes only a version byte. Deserialization clears all state before
 * checking it.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal abstract class OrderValueOutputManagerBase: IArchiveSerializable, IDisposable
    {
        /// <summary>
        /// Builds the column's specification from metadata plus the derived class's data type and
        /// sortability. It then backfills outputs for all orders already tracked.
        /// </summary>
        public virtual void AddOrderEntity(ColumnTypeId orderEntityTypeId)
        {
            var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();

            var orderEntityData = OrderEntityMetadataProvider.OrderEntityData[orderEntityTypeId];

            var orderEntityTypeSpecification =
                new OrderEntityTypeSpecification(
                    orderEntityData.LongName,
                    orderEntityData.ShortName,
                    GetOrderEntityDataType(orderEntityTypeId),
                    IsOrderEntitySortable(orderEntityType));

            // Registered before the backfill loop. Dictionary.Add throws for a column id that is
            // already registered, before any output is created.
            ColumnTypeIdToOrderEntityTypeSpecificationMap.Add(
                orderEntityTypeId,
                orderEntityTypeSpecification);

            // For example, with three tracked orders, adding one column creates three outputs.
            foreach (var orderIdToOrderState in OrderIdToOrderStateMap)
            {
                addOrderValueOutput(orderIdToOrderState.Key, orderEntityTypeId, orderIdToOrderState.Value);
            }
        }

        public virtual void RemoveOrderEntity(ColumnTypeId orderEntityTypeId)
        {
            // Outputs go before the specification. A column that was never added removes nothing
            // and does not throw.
            foreach (var orderId in OrderIdToOrderStateMap.Keys)
            {
                removeOrderValueOutput(orderId, orderEntityTypeId);
            }

            ColumnTypeIdToOrderEntityTypeSpecificationMap.Remove(orderEntityTypeId);
        }

        public virtual void AddOrder(OrderId orderId, IOrderState orderState)
        {
            // Dictionary.Add throws on a duplicate order id before any output is created.
            OrderIdToOrderStateMap.Add(orderId, orderState);

            foreach (var orderEntityTypeId in ColumnTypeIdToOrderEntityTypeSpecificationMap.Keys)
            {
                addOrderValueOutput(orderId, orderEntityTypeId, orderState);
            }
        }

        /// <summary>
        /// Replaces the stored state through the indexer and then calls the UpdateOrderValueOutput
        /// hook once per column. No outputs are created here, so an id first seen in this method
        /// has none.
        /// </summary>
        public void UpdateOrder(OrderId orderId, IOrderState orderState)
        {
            OrderIdToOrderStateMap[orderId] = orderState;

            foreach (var orderEntityTypeId in ColumnTypeIdToOrderEntityTypeSpecificationMap.Keys)
            {
                UpdateOrderValueOutput(orderId, orderEntityTypeId, orderState);
            }
        }

        public virtual void RemoveOrder(OrderId orderId)
        {
            // Removes the outputs for each column and then the state. An unknown id removes
            // nothing and does not throw.
            foreach (var orderEntityTypeId in ColumnTypeIdToOrderEntityTypeSpecificationMap.Keys)
            {
                removeOrderValueOutput(orderId, orderEntityTypeId);
            }

            OrderIdToOrderStateMap.Remove(orderId);
        }

        public virtual OrderEntityTypeSpecification GetOrderEntityTypeSpecification(
            ColumnTypeId orderEntityTypeId)
        {
            // Throws KeyNotFoundException for a column that is not registered.
            return ColumnTypeIdToOrderEntityTypeSpecificationMap[orderEntityTypeId];
        }

        public IOrderValueOutput GetOrderValueOutput(OrderId orderId, ColumnTypeId orderEntityTypeId)
        {
            // Keyed by OrderEntityType rather than the full ColumnTypeId, matching how
            // addOrderValueOutput stores outputs. A missing pair throws KeyNotFoundException.
            var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();

            var orderIdAndOrderEntityTypeKey =
                new Tuple<OrderId, OrderEntityType>(orderId, orderEntityType);

            return _orderValueOutputs[orderIdAndOrderEntityTypeKey];
        }

        public virtual void Serialize(IBitWriter archive)
        {
            Log.Debug("[{0}.Serialize] Started. Version: {1}.", nameof(OrderValueOutputManagerBase), SERIALIZATION_VERSION);

            QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));

            // The version byte is the whole payload, because serializeRecentVersion writes nothing
            // after it.
            archive.WriteByte(SERIALIZATION_VERSION);

            serializeRecentVersion(archive);

            Log.Debug("[{0}.Serialize] Finished.", nameof(OrderValueOutputManagerBase));
        }

        public virtual void Deserialize(IBitReader archive)
        {
            // Clears orders, columns and outputs before reading, so the manager is empty whatever
            // the version check finds.
            clear();

            var serializationVersion = archive.ReadByte();

            Log.Info("[{0}.Deserialize] Started. Version: {1}.", nameof(OrderValueOutputManagerBase), serializationVersion);

            // Only version 0, the value written by Serialize, is accepted. Any other value goes to
            // QUAREVIAUtils.Verify with false.
            if (serializationVersion != SERIALIZATION_VERSION)
            {
                QUAREVIAUtils.Verify(
                    false,
                    "Not supported serialization version {0} of type {1}.",
                    serializationVersion,
                    GetType());
            }

            Log.Info("[{0}.Deserialize] Finished.", nameof(OrderValueOutputManagerBase));
        }

        public virtual void Dispose()
        {
            // Disposal only empties the three maps.
            clear();
        }

        public OrderValueOutputManagerBase(IOrderEntityMetadataProvider orderEntityMetadataProvider)
        {
            OrderEntityMetadataProvider = orderEntityMetadataProvider;

            ColumnTypeIdToOrderEntityTypeSpecificationMap =
                new Dictionary<ColumnTypeId, OrderEntityTypeSpecification>();

            OrderIdToOrderStateMap = new Dictionary<OrderId, IOrderState>();

            _orderValueOutputs = new Dictionary<Tuple<OrderId, OrderEntityType>, IOrderValueOutput>();
        }

        /// <summary>
        /// Called once for each order and column pair. The result is stored under the order id and
        /// the column's OrderEntityType.
        /// </summary>
        protected abstract IOrderValueOutput CreateOrderValueOutput(
            OrderId orderId,
            ColumnTypeId orderEntityTypeId,
            IOrderState orderState);

        /// <summary>
        /// Supplies the data type placed in each column's specification when the column is added.
        /// </summary>
        protected abstract OrderEntityDataType GetOrderEntityDataType(ColumnTypeId orderEntityTypeId);

        /// <summary>
        /// By default no column is sortable; derived classes opt in by entity type.
        /// </summary>
        protected virtual bool IsOrderEntitySortable(OrderEntityType orderEntityType)
        {
            return false;
        }

        /// <summary>
        /// Hook that UpdateOrder calls once per registered column. The base does nothing, so
        /// outputs change only if a derived class refreshes them.
        /// </summary>
        protected virtual void UpdateOrderValueOutput(OrderId orderId, ColumnTypeId orderEntityTypeId, IOrderState orderState)
        {
        }

        private void addOrderValueOutput(
            OrderId orderId,
            ColumnTypeId orderEntityTypeId,
            IOrderState orderState)
        {
            var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();

            var orderIdAndOrderEntityTypeKey =
                new Tuple<OrderId, OrderEntityType>(orderId, orderEntityType);

            var orderValueOutput = CreateOrderValueOutput(orderId, orderEntityTypeId, orderState);

            // Dictionary.Add throws if the order already has an output for this entity type.
            _orderValueOutputs.Add(orderIdAndOrderEntityTypeKey, orderValueOutput);
        }

        private void removeOrderValueOutput(OrderId orderId, ColumnTypeId orderEntityTypeId)
        {
            var orderEntityType = orderEntityTypeId.GetColumnKey<OrderEntityType>();

            var orderIdAndOrderEntityTypeKey =
                new Tuple<OrderId, OrderEntityType>(orderId, orderEntityType);

            // Dictionary.Remove ignores a missing key.
            _orderValueOutputs.Remove(orderIdAndOrderEntityTypeKey);
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
        }

        private void clear()
        {
            _orderValueOutputs.Clear();

            ColumnTypeIdToOrderEntityTypeSpecificationMap.Clear();

            OrderIdToOrderStateMap.Clear();
        }

        private const byte SERIALIZATION_VERSION = 0;

        protected readonly IOrderEntityMetadataProvider OrderEntityMetadataProvider;

        /// <summary>
        /// Column registry. Its keys drive the per-column loops in AddOrder, UpdateOrder and
        /// RemoveOrder.
        /// </summary>
        protected IDictionary<ColumnTypeId, OrderEntityTypeSpecification> ColumnTypeIdToOrderEntityTypeSpecificationMap;

        /// <summary>
        /// Row registry of order id to the most recent order state. AddOrderEntity backfills from
        /// it.
        /// </summary>
        protected readonly IDictionary<OrderId, IOrderState> OrderIdToOrderStateMap;

        /// <summary>
        /// One output per order and entity type. Tuple keys compare by value, so a freshly built
        /// key finds the stored entry.
        /// </summary>
        private readonly IDictionary<Tuple<OrderId, OrderEntityType>, IOrderValueOutput> _orderValueOutputs;
    }
}
