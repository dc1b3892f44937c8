// Test stand-in for the host application's order manager: the provider accessor the host hands to the
// component manager, and the ORILib providers and objects behind it (accounts, positions, order events,
// gateway connection, enablements, object factory), plus the host's component factory.
using System;
using System.Collections.Generic;
using System.Linq;
using IOrdPosTrkUtils = DotNetComponentsLib.IOrdPosTrkUtils;
using ORILib;
using QUAREVIA.Framework.Service.ComponentsFactoryContract;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;

namespace OrdPosTrk.Tests
{
    /// <summary>
    /// The host's order manager as the adapter meets it: providers by type, consumers it subscribed,
    /// and the callbacks the host raises on them.
    /// </summary>
    internal sealed class HostOrderManager : IOptProviderAccessor, IComponentsFactory, ORILib.IAccountProvider,
        ORILib.IPositionProvider, IOrderEventProvider, ORILib.IGatewayConnectionProvider, IASTIEnablementsProvider,
        IAccountStructCollection, IOMFactory, ORILib.IQueryProvider
    {
        private readonly List<object> _consumers = new List<object>();
        private readonly List<KeyValuePair<OPAccountStruct, GWAccountStruct>> _accounts =
            new List<KeyValuePair<OPAccountStruct, GWAccountStruct>>();

        public EConnectionState State { get; set; }
        public string StateText { get; set; } = string.Empty;
        public List<PositionInfoContext> PositionFilters { get; } = new List<PositionInfoContext>();
        public List<IOMQueryOrdersFilter> OrderFilters { get; } = new List<IOMQueryOrdersFilter>();
        public List<KeyValuePair<IQueryConsumer, IOMC2SQueryOrders>> Queries { get; } =
            new List<KeyValuePair<IQueryConsumer, IOMC2SQueryOrders>>();

        public void AddAccount(int opAccountId, int gatewayAccountId, string name)
        {
            _accounts.Add(new KeyValuePair<OPAccountStruct, GWAccountStruct>(
                new OPAccountStruct { AccountID = opAccountId, MasterID = 0 },
                new GWAccountStruct { AccountID = gatewayAccountId, Name = name, FCMAccountID = name, fcmid = "F1",
                    fcmname = "FCM", ConnectionStatus = eOMAccountConnectionStatus.eOM_ACS_Connected }));
        }

        public IEnumerable<T> Consumers<T>() => _consumers.OfType<T>().ToList();

        #region IOptProviderAccessor

        public TProvider GetProvider<TProvider>() => (TProvider) (object) this;

        /// <summary>Hands the provider over at once, as the host does once it is up.</summary>
        public void GetProviderAsync<TProvider, TConsumer>(TConsumer consumer)
        {
            _consumers.Add(consumer);
            typeof(TConsumer).GetMethod("SetProviderAsync").Invoke(consumer, new object[] { this, consumer });
        }

        public TConsumer Subscribe<TProvider, TConsumer>(TProvider provider, TConsumer consumer)
        {
            _consumers.Add(consumer);
            return consumer;
        }

        public void Unsubscribe<TConsumer>(TConsumer consumer) => _consumers.Remove(consumer);

        #endregion

        public T CreateComponent<T>() where T : class
        {
            if (typeof(T) == typeof(IOrdPosTrkUtils))
                return (T) (object) new HostOrdPosTrkUtils();
            if (typeof(T) == typeof(DotNetComponentsLib.ITradingLogger))
                return (T) (object) new HostTradingLogger();
            return null;
        }

        public IAccountStructCollection GetAccountCollection(bool gatewayAccountsOnly) => this;

        public void ConnectAccount(int gatewayAccountId)
        {
        }

        public uint GetCount() => (uint) _accounts.Count;

        public OPAccountStruct GetItem(uint index, ref GWAccountStruct gwAccount)
        {
            gwAccount = _accounts[(int) index].Value;
            return _accounts[(int) index].Key;
        }

        public void SetFilterParams(PositionInfoContext filter, int vintage, bool subscribe) => PositionFilters.Add(filter);

        public void SetFilter(IOMQueryOrdersFilter filter, bool statisticsOnly, int vintage) => OrderFilters.Add(filter);

        /// <summary>Keeps the query; the test answers it through the consumer.</summary>
        public void PlaceQueryOrders(IQueryConsumer consumer, IOMC2SQueryOrders query, string source, eOMQueryRequestType requestType) =>
            Queries.Add(new KeyValuePair<IQueryConsumer, IOMC2SQueryOrders>(consumer, query));

        public void Logon()
        {
        }

        public IASTIEnablementsData GetEnablementsData() => new EnablementsData();

        public bool IsTIEnabled(EOEMTradingInterface tradingInterface, int gatewayAccountId) => true;

        #region IOMFactory

        public object Create(ref Guid iid)
        {
            if (iid == typeof(IOMQueryOrdersFilter).GUID)
                return new HostObjects.QueryOrdersFilter();
            if (iid == typeof(IOMBusinessDateRange).GUID)
                return new HostObjects.BusinessDateRange();
            if (iid == typeof(IOMC2SQueryOrders).GUID)
                return new HostObjects.QueryOrders();
            if (iid == typeof(IOMQueryOrdersSort).GUID)
                return new HostObjects.QueryOrdersSort();
            throw new NotSupportedException(iid.ToString());
        }

        public object CreateCollection(ref Guid iid, object size)
        {
            if (iid == typeof(IOMAccountList).GUID)
                return new HostObjects.AccountList(Convert.ToInt32(size));
            if (iid == typeof(IOMQueryOrdersSortItemList).GUID)
                return new HostObjects.QueryOrdersSortItemList(Convert.ToInt32(size));
            throw new NotSupportedException(iid.ToString());
        }

        public IOMAccount CreateIOMAccount() => new HostObjects.Account();

        public IOMAcctID CreateIOMAcctID() => new HostObjects.AcctId();

        #endregion

        private sealed class EnablementsData : IASTIEnablementsData
        {
        }

        private sealed class HostTradingLogger : DotNetComponentsLib.ITradingLogger
        {
            public void Log(string logData)
            {
            }
        }

        /// <summary>The host's order helpers; the jobs tested here call none of them.</summary>
        private sealed class HostOrdPosTrkUtils : IOrdPosTrkUtils
        {
            public DotNetComponentsLib.IOMOrderTransactionSortedContainer MergeTransactions(DotNetComponentsLib.IOMOrderTransactionSortedContainer source, DotNetComponentsLib.IOMOrderTransactionSortedContainer destination) => throw new NotSupportedException();
            public double CalculateLimitPrice(string contract, double oldStopPrice, double oldLimitPrice, double newStopPrice) => throw new NotSupportedException();
            public bool IsOrderMostRecent(DotNetComponentsLib.IOMOrderStatus newOrder, DotNetComponentsLib.IOMOrderStatus knownOrder) => throw new NotSupportedException();
            public bool DoesOrderMatchStatFilter(DotNetComponentsLib.IOMOrderStatus order, eOMOrderStatFilter statFilter) => throw new NotSupportedException();
            public bool DoesOrderMatchFilter(DotNetComponentsLib.IOMOrderStatus order, DotNetComponentsLib.IOMQueryOrdersFilter filter) => throw new NotSupportedException();
            public bool IsLimitOrderAction(string contract, int gatewayAccountId, bool isBuySide, double price, double theoClosePrice, double bestBid, double bestAsk) => throw new NotSupportedException();
            public bool IsPriceModificationAllowed(DotNetComponentsLib.IOMOrderStatus order) => throw new NotSupportedException();
            public bool CanOrderBeModified(DotNetComponentsLib.IOMOrderStatus order) => throw new NotSupportedException();
            public bool CanOrderBeCancelled(DotNetComponentsLib.IOMOrderStatus order) => throw new NotSupportedException();
            public bool IsOrderHang(DotNetComponentsLib.IOMOrderStatus order) => throw new NotSupportedException();
            public bool IsUDSOrder(DotNetComponentsLib.IOMOrderStatus order) => throw new NotSupportedException();
            public bool IsSynthStrategyOrder(DotNetComponentsLib.IOMOrderStatus order) => throw new NotSupportedException();
            public bool IsSynthStrategyLegOrder(DotNetComponentsLib.IOMOrderStatus order) => throw new NotSupportedException();
            public eOMCancelOrderInstruction GetCancelOrderInstruction(DotNetComponentsLib.IOMOrderStatus order, bool invertCancellationInstruction) => throw new NotSupportedException();
            public bool IsContractTradable(string contract, int gatewayAccountId) => throw new NotSupportedException();
            public void AdaptForContractAccount(string contract, int gatewayAccountId, DotNetComponentsLib.eOMOrderType orderType, ulong executeInstructions, int genericOrderId, out DotNetComponentsLib.eOMOrderType adaptedOrderType, out ulong adaptedExecuteInstructions, out int adaptedGenericOrderId) => throw new NotSupportedException();
            public bool IsOrderAllowed(string contract, int gatewayAccountId, DotNetComponentsLib.eOMOrderType orderType, int executeInstructions) => throw new NotSupportedException();
            public bool IsOrderSynthetic(string contract, int gatewayAccountId, DotNetComponentsLib.eOMOrderType orderType, int executeInstructions) => throw new NotSupportedException();
            public bool IsDurationAndFillPolicyAllowedForOrder(string contract, int gatewayAccountId, eOMDuration duration, bool isNativeIceberg, DotNetComponentsLib.eOMOrderType orderType, int executeInstructions) => throw new NotSupportedException();
            public bool IsFITModeRequired(string contract, int gatewayAccountId) => throw new NotSupportedException();
            public eOMTrailingPeg GetTrailingPeg(string contract, int gatewayAccountId, eOMOrderSide orderSide) => throw new NotSupportedException();
            public eOMAggressiveFlag GetAggressiveFlag(double price, double bestBid, double bestAsk, double lastTrade, eOMOrderSide orderSide) => throw new NotSupportedException();
            public double CalculateTrailingLimitOffset(double price, double bestPrice, eOMOrderSide orderSide) => throw new NotSupportedException();
            public double CalculateTrailingStopOffset(double price, double bestPrice, eOMOrderSide orderSide) => throw new NotSupportedException();
            public decimal GetAdjustedFirstDefaultOrderSize(string contract, int gatewayAccountId) => throw new NotSupportedException();
            public decimal GetAdjustedSecondDefaultOrderSize(string contract, int gatewayAccountId) => throw new NotSupportedException();
            public decimal RoundOrderSize(decimal orderSize, decimal minSizeIncrement) => throw new NotSupportedException();
        }
    }
}
