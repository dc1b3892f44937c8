// Test stand-ins for the ORILib objects the host's order manager creates and reports: accounts, query
// filters, orders and their statuses, and net positions.
using System;
using System.Collections.Generic;
using ORILib;

namespace OrdPosTrk.Tests
{
    internal static class HostObjects
    {
        internal sealed class AcctId : IOMAcctID
        {
            public int gwacctid { get; set; }
        }

        internal sealed class Account : IOMAccount
        {
            public IOMAcctID AcctID { get; set; }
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

        internal sealed class AccountList : IOMAccountList
        {
            private readonly List<IOMAccount> _accounts = new List<IOMAccount>();

            public AccountList(int size)
            {
                for (var i = 0; i < size; i++)
                    _accounts.Add(new Account { AcctID = new AcctId() });
            }

            public IOMAccount this[int index] => _accounts[index];
        }

        internal sealed class BusinessDateRange : IOMBusinessDateRange
        {
            public DateTime startdt { get; set; }
            public DateTime enddt { get; set; }
        }

        internal sealed class QueryOrdersFilter : IOMQueryOrdersFilter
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

        internal sealed class QueryOrders : IOMC2SQueryOrders
        {
            public IOMQueryOrdersFilter Filter { get; set; }
            public IOMQueryOrdersSort Sort { get; set; }
        }

        internal sealed class QueryOrdersSortItem : IOMQueryOrdersSortItem
        {
            public eOMSortCriteria criteria { get; set; }
            public eOMSortOrder order { get; set; }
        }

        internal sealed class QueryOrdersSortItemList : IOMQueryOrdersSortItemList
        {
            private readonly List<IOMQueryOrdersSortItem> _items = new List<IOMQueryOrdersSortItem>();

            public QueryOrdersSortItemList(int size)
            {
                for (var i = 0; i < size; i++)
                    _items.Add(new QueryOrdersSortItem());
            }

            public IOMQueryOrdersSortItem this[int index] => _items[index];
        }

        internal sealed class QueryOrdersSort : IOMQueryOrdersSort
        {
            public IOMQueryOrdersSortItemList list { get; set; }
        }

        /// <summary>The host's answer to a query that matched no order.</summary>
        internal sealed class EmptyQueryResponse : IOMS2CQueryResponse
        {
        }

        internal sealed class Duration : IOMDuration
        {
            public eOMDuration duration { get; set; }
        }

        internal sealed class PlaceLimitOrder : IOMPlaceLimitOrder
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
            public IOMExecInstructions execInstructions { get; set; }
            public IOMSynthProps synProps { get; set; }
            public string ue_name { get; set; }
            public bool synthetic { get; set; }
            public DateTime startTime { get; set; }
            public DateTime when { get; set; }
            public bool is_parent { get; set; }
            public double limitprice { get; set; }
            public double traillmtprice { get; set; }
            public eOMTrailingPeg trailpeg { get; set; }
            public double trailoffset { get; set; }
        }

        internal sealed class Transactions : IOMOrderTransactionSortedContainer
        {
            public int Count => 0;
            public IOMOrderTransaction this[int index] => throw new ArgumentOutOfRangeException(nameof(index));
        }

        internal sealed class OrderStatus : IOMOrderStatus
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
        internal sealed class OrderStatusBatch : IOMOrderStatusRetriever, IOMOrderStatusCollection
        {
            private readonly List<KeyValuePair<IOMOrderStatus, EOrderStatusUpdate>> _items =
                new List<KeyValuePair<IOMOrderStatus, EOrderStatusUpdate>>();

            public OrderStatusBatch Add(IOMOrderStatus status, EOrderStatusUpdate update)
            {
                _items.Add(new KeyValuePair<IOMOrderStatus, EOrderStatusUpdate>(status, update));
                return this;
            }

            public IOMOrderStatusCollection RetrieveOrderStatuses() => this;

            public uint GetCount() => (uint) _items.Count;

            public IOMOrderStatus GetItem(uint index, ref EOrderStatusUpdate updateType)
            {
                updateType = _items[(int) index].Value;
                return _items[(int) index].Key;
            }
        }

        internal sealed class NetPosition : INetPositionData
        {
            public sNetOpenPosition Summary;
            public List<sNetOpenPositionDetail> Legs = new List<sNetOpenPositionDetail>();

            public sNetOpenPosition GetPositionSummary() => Summary;

            public uint GetOutrightClearingPositionDetailsSize() => (uint) Legs.Count;

            public sNetOpenPositionDetail GetOutrightClearingPositionDetailsItem(uint index) => Legs[(int) index];
        }
    }
}
