// Stand-in for the native host application (not part of this code and not rebuilt): the ORILib objects
// its order manager creates through IOMFactory and reports to the client (accounts, orders and their
// statuses, query filters and answers, net positions, routing results).

using System;
using System.Collections.Generic;

using ORILib;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The ORILib objects of the host's order manager. An order status and a query filter are also
    /// DotNetComponentsLib's copies of them, as the host hands out one object for both libraries.
    /// </summary>
    public static class HostOrderObjects
    {
        public sealed class AcctId : IOMAcctID
        {
            public int gwacctid { get; set; }
        }

        public sealed class Account : IOMAccount
        {
            public IOMAcctID AcctID { get; set; } = new AcctId();
            public string Name { get; set; }
            public string fcmacctid { get; set; }
            public string fcmid { get; set; }
            public string fcmname { get; set; }
            public eOMFCMType fcmtype { get; set; }
            public eOMFCMClass fcmclass { get; set; }
            public bool viewonly { get; set; }
            public bool allow_extended_side { get; set; }
            public DateTime prevclosedt { get; set; }
            public string salesseriesname { get; set; }
            public string salesseriesnumber { get; set; }
        }

        public sealed class AccountList : IOMAccountList
        {
            private readonly List<IOMAccount> _accounts = new List<IOMAccount>();

            public AccountList(int size)
            {
                for (var i = 0; i < size; i++)
                {
                    _accounts.Add(new Account());
                }
            }

            public int Count
            {
                get { return _accounts.Count; }
            }

            public IOMAccount this[int index]
            {
                get { return _accounts[index]; }
            }
        }

        public sealed class BusinessDateRange : IOMBusinessDateRange
        {
            public DateTime startdt { get; set; }
            public DateTime enddt { get; set; }
        }

        public sealed class QueryOrdersFilter : DotNetComponentsLib.IOMQueryOrdersFilter
        {
            public string Symbol { get; set; }
            public string OrderID { get; set; }
            public bool bAllAccounts { get; set; }
            public IOMAccountList accounts { get; set; }
            public eOMOrderStatFilter ostat { get; set; }
            public object BDRange { get; set; }
            public int stix { get; set; }
            public int endix { get; set; }
            public string parent_order_id { get; set; }
            public uint specialFilterInstructions { get; set; }
            public bool includetrans { get; set; }
        }

        public sealed class QueryOrders : IOMC2SQueryOrders
        {
            public IOMQueryOrdersFilter Filter { get; set; }
            public IOMQueryOrdersSort Sort { get; set; }
        }

        public sealed class QueryOrdersSortItem : IOMQueryOrdersSortItem
        {
            public eOMSortCriteria criteria { get; set; }
            public eOMSortOrder order { get; set; }
        }

        public sealed class QueryOrdersSortItemList : IOMQueryOrdersSortItemList
        {
            private readonly List<IOMQueryOrdersSortItem> _items = new List<IOMQueryOrdersSortItem>();

            public QueryOrdersSortItemList(int size)
            {
                for (var i = 0; i < size; i++)
                {
                    _items.Add(new QueryOrdersSortItem());
                }
            }

            public IOMQueryOrdersSortItem this[int index]
            {
                get { return _items[index]; }
            }
        }

        public sealed class QueryOrdersSort : IOMQueryOrdersSort
        {
            public IOMQueryOrdersSortItemList list { get; set; }
        }

        /// <summary>The host's answer to an order query: the orders that matched.</summary>
        public sealed class QueryResponse : IOMS2CQueryResponseOrderStatus, IOMOrderStatusContainer
        {
            private readonly List<IOMOrderStatus> _orders;

            public QueryResponse(IEnumerable<IOMOrderStatus> orders)
            {
                _orders = new List<IOMOrderStatus>(orders);
            }

            public IOMOrderStatusContainer orderStatusList
            {
                get { return this; }
            }

            public int Count
            {
                get { return _orders.Count; }
            }

            public IOMOrderStatus this[int index]
            {
                get { return _orders[index]; }
            }
        }

        public sealed class Duration : IOMDuration
        {
            public eOMDuration duration { get; set; }
        }

        public sealed class ExecInstructions : IOMExecInstructions
        {
            public ulong bits { get; set; }
        }

        public sealed class SynthProps : IOMSynthProps
        {
            public string originorderid { get; set; }
        }

        /// <summary>What every order placement carries.</summary>
        public abstract class PlaceOrder : IOMPlaceOrder
        {
            public IOMAccount Account { get; set; }
            public string Symbol { get; set; }
            public string poguid { get; set; }
            public eOMOrderSide side { get; set; }
            public eOMExtendedOrderSide extendedSide { get; set; }
            public decimal size { get; set; }
            public decimal visible_sz { get; set; }
            public IOMDuration duration { get; set; } = new Duration();
            public eOMAggressiveFlag aggressive { get; set; }
            public eOMSpeculationType speculationtype { get; set; }
            public eOMPositionAction openclose { get; set; }
            public string locateId { get; set; }
            public string algo_strategy { get; set; }
            public IOMExecInstructions execInstructions { get; set; } = new ExecInstructions();
            public IOMSynthProps synProps { get; set; } = new SynthProps();
            public string ue_name { get; set; }
            public bool synthetic { get; set; }
            public DateTime startTime { get; set; }
            public DateTime when { get; set; }
            public bool is_parent { get; set; }
        }

        public sealed class PlaceMarketOrder : PlaceOrder, IOMPlaceMarketOrder
        {
        }

        public sealed class PlaceLimitOrder : PlaceOrder, IOMPlaceLimitOrder
        {
            public double limitprice { get; set; }
            public double traillmtprice { get; set; }
            public eOMTrailingPeg trailpeg { get; set; }
            public double trailoffset { get; set; }
        }

        public sealed class PlaceStopOrder : PlaceOrder, IOMPlaceStopOrder
        {
            public double stopprice { get; set; }
            public double trailstpprice { get; set; }
            public double trailoffset { get; set; }
        }

        public sealed class PlaceStopLimitOrder : PlaceOrder, IOMPlaceStopLimitOrder
        {
            public double stopprice { get; set; }
            public double limitprice { get; set; }
            public double trailstpprice { get; set; }
            public double traillmtprice { get; set; }
            public double trailoffset { get; set; }
        }

        public sealed class ModOrder : IOMC2SModOrder
        {
            public IOMAcctID AcctID { get; set; }
            public string OrderID { get; set; }
            public string poguid { get; set; }
            public string ue_name { get; set; }
            public bool bHasSize { get; set; }
            public decimal curr_sz { get; set; }
            public decimal mod_sz { get; set; }
            public decimal filled_sz { get; set; }
            public bool bHasLimitprice { get; set; }
            public double limitprice { get; set; }
            public bool bHasStopprice { get; set; }
            public double stopprice { get; set; }
        }

        public sealed class CancelOrder : IOMC2SCancelOrder
        {
            public IOMAcctID AcctID { get; set; }
            public string OrderID { get; set; }
            public string poguid { get; set; }
            public string ue_name { get; set; }
            public eOMCancelOrderInstruction instructions { get; set; }
        }

        public sealed class QuoteRequest : IOMC2SQuoteRequest
        {
            public string sym { get; set; }
            public int AccountID { get; set; }
        }

        public sealed class Transaction : IOMOrderTransaction
        {
            public Transaction(string transactionId)
            {
                transid = transactionId;
            }

            public string transid { get; private set; }
        }

        /// <summary>The transactions of an order, oldest first.</summary>
        public sealed class Transactions : DotNetComponentsLib.IOMOrderTransactionSortedContainer
        {
            private readonly List<IOMOrderTransaction> _items = new List<IOMOrderTransaction>();

            public Transactions(IEnumerable<IOMOrderTransaction> items = null)
            {
                if (items != null)
                {
                    _items.AddRange(items);
                }
            }

            public int Count
            {
                get { return _items.Count; }
            }

            public IOMOrderTransaction this[int index]
            {
                get { return _items[index]; }
            }

            internal void Add(IOMOrderTransaction transaction)
            {
                _items.Add(transaction);
            }
        }

        public sealed class OrderStatus : DotNetComponentsLib.IOMOrderStatus
        {
            public IOMPlaceOrder PlaceOrder { get; set; }
            public IOMC2SModOrder ModOrder { get; set; }
            public IOMOrderTransactionSortedContainer transactionList { get; set; } = new Transactions();
            public string OrderID { get; set; }
            public eOMOrderStat ostat { get; set; }
            public double averageFillPrice { get; set; }
            public int fillCount { get; set; }
            public decimal fillSize { get; set; }
            public decimal remainsz { get; set; }
            public DateTime timelastfill { get; set; }
            public DateTime timelast { get; set; }
            public bool isAckDelayed { get; set; }
            public string exec_system_order_id { get; set; }
        }

        /// <summary>One batch of order status updates, as the host hands it to order event consumers.</summary>
        public sealed class OrderStatusBatch : IOMOrderStatusRetriever, IOMOrderStatusCollection
        {
            private readonly List<KeyValuePair<IOMOrderStatus, EOrderStatusUpdate>> _items =
                new List<KeyValuePair<IOMOrderStatus, EOrderStatusUpdate>>();

            public OrderStatusBatch Add(IOMOrderStatus status, EOrderStatusUpdate update)
            {
                _items.Add(new KeyValuePair<IOMOrderStatus, EOrderStatusUpdate>(status, update));
                return this;
            }

            public IOMOrderStatusCollection RetrieveOrderStatuses()
            {
                return this;
            }

            public uint GetCount()
            {
                return (uint)_items.Count;
            }

            public IOMOrderStatus GetItem(uint index, ref EOrderStatusUpdate updateType)
            {
                updateType = _items[(int)index].Value;
                return _items[(int)index].Key;
            }
        }

        /// <summary>A position update: the summary and the outright clearing positions.</summary>
        public sealed class NetPosition : INetPositionData
        {
            public sNetOpenPosition Summary;
            public List<sNetOpenPositionDetail> Legs = new List<sNetOpenPositionDetail>();

            public sNetOpenPosition GetPositionSummary()
            {
                return Summary;
            }

            public uint GetOutrightClearingPositionDetailsSize()
            {
                return (uint)Legs.Count;
            }

            public sNetOpenPositionDetail GetOutrightClearingPositionDetailsItem(uint index)
            {
                return Legs[(int)index];
            }
        }

        public sealed class PositionQuantityData : IPositionQuantityData
        {
            public decimal posQtyLong { get; set; }
            public decimal posQtyShort { get; set; }
            public decimal posQtyLongYesterday { get; set; }
            public decimal posQtyShortYesterday { get; set; }
        }

        public sealed class PositionQuantityCollection : IPositionQuantityCollection
        {
            private readonly List<IPositionQuantityData> _items = new List<IPositionQuantityData>();

            public PositionQuantityCollection(int size)
            {
                for (var i = 0; i < size; i++)
                {
                    _items.Add(new PositionQuantityData());
                }
            }

            public IPositionQuantityData this[uint index]
            {
                get { return _items[(int)index]; }
            }
        }

        public sealed class RoutingResult : IOrderRoutingResult
        {
            public RoutingResult(eORI_RESULT result, string explanation)
            {
                this.result = result;
                this.explanation = explanation ?? string.Empty;
            }

            public eORI_RESULT result { get; private set; }
            public string explanation { get; private set; }
        }
    }
}
