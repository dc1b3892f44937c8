/*
 * Model-side contract through which the controller reads orders. It starts the port, takes filter
 * and sorting settings, and requests the order collection and the child collection for each
 * parent. It then exposes the parent and child order ids and the order entity ids that become grid
 * columns. Per-cell value outputs come from GetOrderValueOutput: each can be subscribed and
 * unsubscribed, reports a request state, and returns its value either typed or formatted. Events
 * report changes to the order collection, symbols, request availability and accounts.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using OrderFilterData = QUAREVIA.Trading.AlgoOrderMonitor.Domain.OrderFilterData;

namespace QUAREVIA.Trading.AlgoOrderMonitor.ModelContract
{
    internal interface IOrderSupervisor : IArchiveSerializable, IDisposable
    {
        #region Properties

        bool CanRequestOrderCollection { get; }

        #endregion

        #region Methods

        #region Port

        void Start();

        #endregion

        #region Data management

        #region Filters/Sorting
        void SetOrderFilterData(OrderFilterData orderFilterData);
        void SetOrderSortingData(OrderSortingData orderSortingData);

        #endregion Filters/Sorting

        #region OrderCollection
        void RequestOrderCollection(int ordersCount);

        #endregion OrderCollection

        #region Parent/Child orders

        void RequestChildOrdersCollection(OrderId parentOrderId);
        void ReleaseChildOrdersCollection(OrderId parentOrderId);

        #endregion Parent/Child orders

        #endregion

        #region Output orders

        #region OrderIds

        IEnumerable<OrderId> GetParentOrderIds();
        IEnumerable<OrderId> GetChildOrderIds(OrderId parentOrderId);
        bool CanHaveChildOrders(OrderId parentOrderId);

        #endregion OrderIds

        #region OrderEntityType

        IEnumerable<OrderEntityId> GetOrderEntityIds();
        void AddOrderEntity(ColumnTypeId orderEntityTypeId);
        void RemoveOrderEntity(OrderEntityId orderEntityId);
        /// <summary>
        /// The returned type id tells static columns from dynamic ones when checking TCA chart
        /// support, and it is the key for the metadata lookup on dynamic columns.
        /// </summary>
        ColumnTypeId GetOrderEntityTypeId(OrderEntityId orderEntityId);
        OrderEntityTypeSpecification GetOrderEntityTypeSpecification(OrderEntityId orderEntityId);

        #endregion OrderEntityType

        /// <summary>
        /// T has to match the entity's data type. The data source picks T from OrderEntityDataType,
        /// for example double? for NullableDouble and Enum for Enumeration.
        /// </summary>
        IOrderValueOutput<T> GetOrderValueOutput<T>(OrderId orderId, OrderEntityId orderEntityId);

        #endregion Output orders

        IOrderState GetOrderState(OrderId orderId);
        IEnumerable<string> GetOrderSymbols();


        /// <summary>
        /// The data source reads this at the start of each Refresh as the starting value of its own
        /// in-progress flag.
        /// </summary>
        bool HasDataRequestsInProgress { get; }

        bool IsTcaOrderEntityType(OrderEntityId orderEntityId);

        Guid GetTcaStudyTypeId(OrderEntityId orderEntityId);

        #region Export/Import

        OrderFilterData GetOrderFilterData();
        OrderSortingData GetOrderSortingData();

        #endregion Export/Import

        #endregion

        #region Events

        event EventHandler<EventArgs> OrderCollectionChanged;
        event EventHandler<EventArgs> OrderSymbolsChanged;
        event EventHandler<EventArgs> CanRequestOrderCollectionChanged;
        event EventHandler<EventArgs> AccountCollectionChanged;

        #endregion
    }

    #region Helper interface definition

    internal interface IOrderValueOutput
    {
        string GetFormattedValue();
        void Subscribe();
        void Unsubscribe();
        QUAREVIA.Market.Domain.Data.ValueRequestState State { get; }
    }

    /// <summary>
    /// TValue is covariant, so, for example, an output of string can be used where an output of
    /// object is expected.
    /// </summary>
    internal interface IOrderValueOutput<out TValue> : IOrderValueOutput
    {
        TValue GetValue();
    }

    #endregion Helper interface definition
}
