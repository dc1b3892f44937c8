// Stand-in for ORILib, the host application's order routing, position and account type library
// (a COM type library of the native host). Order, account and query objects; IOMFactory creates
// them by interface id (typeof(IOMx).GUID, hence the Guid attributes). Members keep the library's
// lowercase field names.
using System;
using System.Runtime.InteropServices;

namespace ORILib
{
    /// <summary>Gateway account id.</summary>
    [Guid("CF4B63B9-C49B-4DF5-B7EA-F45D18054839")]
    public interface IOMAcctID
    {
        int gwacctid { get; set; }
    }

    /// <summary>Trading account as the order objects carry it.</summary>
    public interface IOMAccount
    {
        IOMAcctID AcctID { get; set; }
        string Name { get; set; }
        string fcmacctid { get; set; }
        string fcmid { get; set; }
        string fcmname { get; set; }
        eOMFCMType fcmtype { get; set; }
        eOMFCMClass fcmclass { get; set; }
        bool viewonly { get; set; }
        bool allow_extended_side { get; set; }
        DateTime prevclosedt { get; set; }
        string salesseriesname { get; set; }
        string salesseriesnumber { get; set; }
    }

    /// <summary>List of accounts of a query filter.</summary>
    [Guid("A7690A95-EAD0-4807-BF57-AE0DFFF3A8EB")]
    public interface IOMAccountList
    {
        IOMAccount this[int index] { get; }
    }

    /// <summary>Duration of an order.</summary>
    [Guid("B6650FAF-980C-4ED1-8027-4DAECCC7066B")]
    public interface IOMDuration
    {
        eOMDuration duration { get; set; }
    }

    /// <summary>Execution instruction bits of an order.</summary>
    public interface IOMExecInstructions
    {
        ulong bits { get; set; }
    }

    /// <summary>Properties of an order placed by a synthetic strategy.</summary>
    public interface IOMSynthProps
    {
        string originorderid { get; set; }
    }

    /// <summary>Order to place; the typed orders below add their prices.</summary>
    public interface IOMPlaceOrder
    {
        IOMAccount Account { get; set; }
        string Symbol { get; set; }
        string poguid { get; set; }
        eOMOrderSide side { get; set; }
        eOMExtendedOrderSide extendedSide { get; set; }
        decimal size { get; set; }
        decimal visible_sz { get; set; }
        IOMDuration duration { get; set; }
        eOMAggressiveFlag aggressive { get; set; }
        eOMSpeculationType speculationtype { get; set; }
        eOMPositionAction openclose { get; set; }
        string locateId { get; set; }
        string algo_strategy { get; set; }
        IOMExecInstructions execInstructions { get; set; }
        IOMSynthProps synProps { get; set; }
        string ue_name { get; set; }
        bool synthetic { get; set; }
        DateTime startTime { get; set; }
        DateTime when { get; set; }
        bool is_parent { get; set; }
    }

    /// <summary>Market order.</summary>
    [Guid("783E96E1-07D0-4696-BF8C-E4EF509E19F3")]
    public interface IOMPlaceMarketOrder : IOMPlaceOrder
    {
    }

    /// <summary>Limit order, optionally trailing.</summary>
    [Guid("F477766A-FCFB-453A-BE01-B914AD97D41B")]
    public interface IOMPlaceLimitOrder : IOMPlaceOrder
    {
        double limitprice { get; set; }
        double traillmtprice { get; set; }
        eOMTrailingPeg trailpeg { get; set; }
        double trailoffset { get; set; }
    }

    /// <summary>Stop order, optionally trailing.</summary>
    [Guid("5454DC24-8109-4721-9CF9-1FCAEF6B8FF1")]
    public interface IOMPlaceStopOrder : IOMPlaceOrder
    {
        double stopprice { get; set; }
        double trailstpprice { get; set; }
        double trailoffset { get; set; }
    }

    /// <summary>Stop-limit order, optionally trailing.</summary>
    [Guid("27794AFC-98AB-4BCC-9FA6-C20DCEE26FF6")]
    public interface IOMPlaceStopLimitOrder : IOMPlaceOrder
    {
        double stopprice { get; set; }
        double limitprice { get; set; }
        double trailstpprice { get; set; }
        double traillmtprice { get; set; }
        double trailoffset { get; set; }
    }

    /// <summary>Request to modify an order; each bHas flag tells whether its value is set.</summary>
    [Guid("7D2BA7B4-6B77-42FE-AC84-20B817ABD6B5")]
    public interface IOMC2SModOrder
    {
        IOMAcctID AcctID { get; set; }
        string OrderID { get; set; }
        string poguid { get; set; }
        string ue_name { get; set; }
        bool bHasSize { get; set; }
        decimal curr_sz { get; set; }
        decimal mod_sz { get; set; }
        decimal filled_sz { get; set; }
        bool bHasLimitprice { get; set; }
        double limitprice { get; set; }
        bool bHasStopprice { get; set; }
        double stopprice { get; set; }
    }

    /// <summary>Request to cancel an order.</summary>
    [Guid("62E53056-5211-400D-9D27-ACBA0164B827")]
    public interface IOMC2SCancelOrder
    {
        IOMAcctID AcctID { get; set; }
        string OrderID { get; set; }
        string poguid { get; set; }
        string ue_name { get; set; }
        eOMCancelOrderInstruction instructions { get; set; }
    }

    /// <summary>Request for quotes on a symbol.</summary>
    [Guid("4E17A9C3-0D09-413A-9879-7F7AD8443353")]
    public interface IOMC2SQuoteRequest
    {
        string sym { get; set; }
        int AccountID { get; set; }
    }

    /// <summary>One transaction of an order.</summary>
    public interface IOMOrderTransaction
    {
        string transid { get; }
    }

    /// <summary>Transactions of an order, sorted.</summary>
    public interface IOMOrderTransactionSortedContainer
    {
        int Count { get; }
        IOMOrderTransaction this[int index] { get; }
    }

    /// <summary>Status of an order with its placed order, modification and transactions.</summary>
    [Guid("A59F8181-D050-435A-A900-01460D0FD1DB")]
    public interface IOMOrderStatus
    {
        IOMPlaceOrder PlaceOrder { get; set; }
        IOMC2SModOrder ModOrder { get; set; }
        IOMOrderTransactionSortedContainer transactionList { get; set; }
        string OrderID { get; set; }
        eOMOrderStat ostat { get; set; }
        double averageFillPrice { get; set; }
        int fillCount { get; set; }
        decimal fillSize { get; set; }
        decimal remainsz { get; set; }
        DateTime timelastfill { get; set; }
        DateTime timelast { get; set; }
        bool isAckDelayed { get; set; }
        string exec_system_order_id { get; set; }
    }

    /// <summary>Order statuses of one notification, each with its kind of update.</summary>
    public interface IOMOrderStatusCollection
    {
        uint GetCount();
        IOMOrderStatus GetItem(uint index, ref EOrderStatusUpdate updateType);
    }

    /// <summary>Hands out the order statuses of a notification.</summary>
    public interface IOMOrderStatusRetriever
    {
        IOMOrderStatusCollection RetrieveOrderStatuses();
    }

    /// <summary>Order statuses of a query response.</summary>
    public interface IOMOrderStatusContainer
    {
        int Count { get; }
        IOMOrderStatus this[int index] { get; }
    }

    /// <summary>Order data of a synthetic strategy leg (content not read by the client).</summary>
    public interface IOMSynthStrategyOrderData
    {
    }

    /// <summary>Filter of an order query or an order event subscription.</summary>
    [Guid("AA607072-E0A9-4F6A-96AA-76B5D1284DD2")]
    public interface IOMQueryOrdersFilter
    {
        string Symbol { get; set; }
        string OrderID { get; set; }
        bool bAllAccounts { get; set; }
        IOMAccountList accounts { get; set; }
        eOMOrderStatFilter ostat { get; set; }
        /// <summary>Date range of the query (a date range object of the library).</summary>
        object BDRange { get; set; }
        int stix { get; set; }
        int endix { get; set; }
        string parent_order_id { get; set; }
        uint specialFilterInstructions { get; set; }
        bool includetrans { get; set; }
    }

    /// <summary>Business date range of an order query (IOMQueryOrdersFilter.BDRange); bounds inclusive.</summary>
    [Guid("5D0F3A62-7C1E-4B8A-9E43-2A6B8C1D4F70")]
    public interface IOMBusinessDateRange
    {
        DateTime startdt { get; set; }
        DateTime enddt { get; set; }
    }

    /// <summary>One sort key of an order query.</summary>
    public interface IOMQueryOrdersSortItem
    {
        eOMSortCriteria criteria { get; set; }
        eOMSortOrder order { get; set; }
    }

    /// <summary>Sort keys of an order query.</summary>
    [Guid("C74E0E28-F677-4303-937E-D837CA759636")]
    public interface IOMQueryOrdersSortItemList
    {
        IOMQueryOrdersSortItem this[int index] { get; }
    }

    /// <summary>Sorting of an order query.</summary>
    [Guid("0B5CA073-E381-4694-A401-33CE53409095")]
    public interface IOMQueryOrdersSort
    {
        IOMQueryOrdersSortItemList list { get; set; }
    }

    /// <summary>Order query: filter and sorting.</summary>
    [Guid("0ACFAABF-B11B-48BF-B8E4-67A5E60C367E")]
    public interface IOMC2SQueryOrders
    {
        IOMQueryOrdersFilter Filter { get; set; }
        IOMQueryOrdersSort Sort { get; set; }
    }

    /// <summary>Response to an order query.</summary>
    public interface IOMS2CQueryResponse
    {
    }

    /// <summary>Response to an order query that carries order statuses.</summary>
    public interface IOMS2CQueryResponseOrderStatus : IOMS2CQueryResponse
    {
        IOMOrderStatusContainer orderStatusList { get; }
    }

    /// <summary>Position quantities sent with an order.</summary>
    public interface IPositionQuantityData
    {
        decimal posQtyLong { get; set; }
        decimal posQtyShort { get; set; }
        decimal posQtyLongYesterday { get; set; }
        decimal posQtyShortYesterday { get; set; }
    }

    /// <summary>Position quantities of the legs of an order.</summary>
    [Guid("41333384-3A0F-40EB-BB1B-FB33ACD79CF6")]
    public interface IPositionQuantityCollection
    {
        IPositionQuantityData this[uint index] { get; }
    }

    /// <summary>Result of an order routing request.</summary>
    public interface IOrderRoutingResult
    {
        eORI_RESULT result { get; }
        string explanation { get; }
    }

    /// <summary>
    /// Creates the library's objects by interface id (<c>typeof(IOMx).GUID</c>). The id is passed by
    /// reference, as the library declares it; callers may leave out <c>ref</c>.
    /// </summary>
    [ComImport]
    [Guid("9CCB29E3-98A6-4AD2-852B-3A707EF2ABB7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOMFactory
    {
        object Create(ref Guid iid);
        /// <summary>Creates a collection of <paramref name="size"/> new items (size is a number).</summary>
        object CreateCollection(ref Guid iid, object size);
        IOMAccount CreateIOMAccount();
        IOMAcctID CreateIOMAcctID();
    }
}
