// Stand-in for ORILib, the host application's order routing, position and account type library
// (a COM type library of the native host). Enumerations, with the members the client code uses.
using System;

namespace ORILib
{
    /// <summary>Side of an order.</summary>
    public enum eOMOrderSide
    {
        eOM_OS_Unknown = 0,
        eOM_OS_Buy = 1,
        eOM_OS_Sell = 2,
        eosBuy = eOM_OS_Buy
    }

    /// <summary>Extended side of a sell order.</summary>
    public enum eOMExtendedOrderSide
    {
        eOM_ES_Unknown = 0,
        eOM_ES_Sell_Short = 1,
        eOM_ES_Sell_Cover = 2,
        eoessNull = eOM_ES_Unknown
    }

    /// <summary>Order type.</summary>
    public enum eOMOrderType
    {
        eOM_None = 0,
        eOM_Market = 1,
        eOM_Limit = 2,
        eOM_Stop = 3,
        eOM_StopLimit = 4
    }

    /// <summary>Order duration.</summary>
    public enum eOMDuration
    {
        eOM_Day = 0,
        eOM_GTC = 1,
        eOM_FOK = 2,
        eOM_IOC = 3,
        eOM_EOSess = 4,
        eOM_PlusX = 5,
        eOM_Opg = 6,
        eOM_Cls = 7,
        eOM_DTC = 8,
        eOM_GTC_Futures = 9
    }

    /// <summary>Order status.</summary>
    public enum eOMOrderStat
    {
        eOM_OS_Unknown = 0,
        eOM_OS_Opened,
        eOM_OS_Acked,
        eOM_OS_Routed,
        eOM_OS_RoutFail,
        eOM_OS_Working,
        eOM_OS_PartFill,
        eOM_OS_Filled,
        eOM_OS_ModReq,
        eOM_OS_ModPend,
        eOM_OS_Mod,
        eOM_OS_CxlReq,
        eOM_OS_CxlPend,
        eOM_OS_CxlFail,
        eOM_OS_Cancelled,
        eOM_OS_Suspended,
        eOM_OS_Triggered,
        eOM_OS_Timeout,
        eOM_OS_Recovery
    }

    /// <summary>Order status filter of a query.</summary>
    public enum eOMOrderStatFilter
    {
        eOM_OS_Filter_None = 0,
        eOM_OS_Filter_Open = 1,
        eOM_OS_Filter_Filled = 2,
        eOM_OS_Filter_CancelledOrders = 4,
        eOM_OS_Filter_TriggeredOrders = 8,
        eOM_OS_Filter_LiveOrders = 16,
        eOM_OS_Filter_MatchingExact = 32,
        eOM_OS_Filter_Any = 63,
        eOMOrderStatFil_ALL = eOM_OS_Filter_Any
    }

    /// <summary>How an order is cancelled.</summary>
    public enum eOMCancelOrderInstruction
    {
        eOM_COI_Normal = 0,
        eOM_COI_PrimitiveOrder = 1,
        eOM_COI_SmartOrder = 2,
        eOM_COI_BracketOrder = 3
    }

    /// <summary>Aggressive flag of an order.</summary>
    public enum eOMAggressiveFlag
    {
        eOM_AF_Unknown = 0,
        eOM_AF_Yes = 1,
        eOM_AF_No = 2
    }

    /// <summary>Speculation type of an order.</summary>
    public enum eOMSpeculationType
    {
        eOM_ST_None = 0,
        eOM_ST_Speculative = 1,
        eOM_ST_Hedging = 2,
        eOM_ST_Arbitrage = 3
    }

    /// <summary>Effect of an order on the position.</summary>
    public enum eOMPositionAction
    {
        eOM_PA_Unknown = 0,
        eOM_PA_Expansion = 1,
        eOM_PA_Reduction = 2,
        eOM_PA_Reversal = 3,
        eOM_PA_Other = 4
    }

    /// <summary>Trailing peg of a trailing order.</summary>
    public enum eOMTrailingPeg
    {
        eOM_TM_None = 0,
        eOM_TM_PriceInSts = 1,
        eOM_TM_Step = 2,
        eOM_TM_StepInSts = 3
    }

    /// <summary>Sort criteria of an order query.</summary>
    public enum eOMSortCriteria
    {
        eOM_SC_None = 0,
        eOM_SC_Account,
        eOM_SC_OrderStatus,
        eOM_SC_Symbol,
        eOM_SC_Side,
        eOM_SC_OrderType,
        eOM_SC_OrderedQty,
        eOM_SC_RemainingQty,
        eOM_SC_FilledQty,
        eOM_SC_LimitPrice,
        eOM_SC_StopPrice,
        eOM_SC_OrderAckTime,
        eOM_SC_LatestFillTime,
        eOM_SC_LatestStatusUpdateTime,
        sortCriteriaAccount = eOM_SC_Account,
        sortCriteriaStatus = eOM_SC_OrderStatus,
        sortCriteriaSymbol = eOM_SC_Symbol,
        sortCriteriaSide = eOM_SC_Side,
        sortCriteriaGooType = eOM_SC_OrderType,
        sortCriteriaOpenSize = eOM_SC_RemainingQty,
        sortCriteriaPrice = eOM_SC_LimitPrice,
        sortCriteriaStopPrice = eOM_SC_StopPrice,
        sortCriteriaStartTime = eOM_SC_OrderAckTime,
        sortCriteriaSignificantChangeTime = eOM_SC_LatestStatusUpdateTime,
        sortCriteriaClientOrderID = 100,
        sortCriteriaOrderID = 101,
        sortCriteriaExpirationTime = 102,
        sortCriteriaNumberTransactions = 103
    }

    /// <summary>Sort order of an order query.</summary>
    public enum eOMSortOrder
    {
        eOM_SO_None = 0,
        eOM_SO_Ascending = 1,
        eOM_SO_Descending = 2,
        sortOrderUndefined = eOM_SO_None,
        sortOrderAscending = eOM_SO_Ascending,
        sortOrderDescending = eOM_SO_Descending
    }

    /// <summary>Kind of an order query request.</summary>
    public enum eOMQueryRequestType
    {
        oqrtSubscribe = 1
    }

    /// <summary>Parked orders taken into a cancel-all request.</summary>
    public enum eOMParkedFlag
    {
        eofAll = 0
    }

    /// <summary>Connection status of a gateway account.</summary>
    public enum eOMAccountConnectionStatus
    {
        eOM_ACS_Disconnected = 1,
        eOM_ACS_Connected,
        eOM_ACS_Authenticated,
        eOM_ACS_Conditional,
        eOM_ACS_DegradedConnection
    }

    /// <summary>Kind of the FCM of an account.</summary>
    public enum eOMFCMType
    {
    }

    /// <summary>Class of the FCM of an account.</summary>
    public enum eOMFCMClass
    {
        FCL_GENERIC = 0
    }

    /// <summary>Result of an order routing request.</summary>
    public enum eORI_RESULT
    {
        eORI_Result_Success = 0,
        eORI_Result_Pending,
        eORI_Result_NotConnected,
        eORI_Result_NetworkError,
        eORI_Result_UserCanceled,
        eORI_Result_InvalidInputs,
        eORI_Result_InterfaceProhibited,
        eORI_Result_InternalError
    }

    /// <summary>Kind of an order status update.</summary>
    public enum EOrderStatusUpdate
    {
        eOM_StatusUpdate_None = 0,
        eOM_StatusUpdate_Success,
        eOM_StatusUpdate_Failure,
        eOM_StatusUpdate_Filled,
        eOM_StatusUpdate_OrderRouted,
        eOM_StatusUpdate_Recovery
    }

    /// <summary>Connection state flags of the gateway connection.</summary>
    [Flags]
    public enum EConnectionState
    {
        ecsAdded = 0,
        Read = 1,
        Order = 2,
        RealtimeData = 4
    }

    /// <summary>Logon state of the gateway connection.</summary>
    public enum ELogonState
    {
    }

    /// <summary>User interface level an order action comes from.</summary>
    public enum EUILevel
    {
        eullOperator = 0
    }

    /// <summary>Kind of an instrument enablements update.</summary>
    public enum EInstrumentEnablementsUpdateType
    {
        UT_CLIENT = 0,
        UT_GW_EXCHANGE,
        UT_COMBINED,
        IIEUT_MODIFIED
    }

    /// <summary>Trading interfaces whose enablement is queried.</summary>
    public enum EOEMTradingInterface
    {
        EOEM_TI_OPTION = 0,
        EOEM_TI_PAIRS_TRADING,
        EOEM_TI_QUOTE_TRADING,
        EOEM_TI_RISK_VIEW,
        EOEM_TI_SPOT_FOREX,
        EOEM_TI_API,
        EOEM_TI_ATOMIC
    }

    /// <summary>Position tracking type; the PT_ values describe a contract root.</summary>
    public enum EPositionTracking
    {
        ePT_Net = 0,
        ePT_FIFO = 1,
        ePT_Gross = 2,
        PT_POSITION = 10,
        PT_POSATTACH = 11,
        PT_POSITIONLESS = 12
    }

    /// <summary>Day of the positions taken.</summary>
    public enum EPositionTrackingDay
    {
        ePT_Day_Anytime = 0,
        ePT_Day_Today = 1,
        ePT_Day_Yesterday = 2
    }

    /// <summary>Value type of a TCA metric.</summary>
    public enum ETCAMetricType
    {
        ETCAMetricTypeBool = 0,
        ETCAMetricTypeDouble,
        ETCAMetricTypeInt64,
        ETCAMetricTypeString
    }

    /// <summary>Interface an order is placed from.</summary>
    public enum PlaceOrderInterfaceType
    {
        Unknown = 0,
        User,
        BRS,
        SOI,
        InstantFire
    }

    /// <summary>Subtype of the interface an order is placed from.</summary>
    public enum PlaceOrderInterfaceSubtype
    {
        eposisNormal = 0
    }

    /// <summary>Interface an order is modified from.</summary>
    public enum ModifyOrderInterfaceType
    {
        moitGUI = 0,
        moitGUI_ModFromOrigMethod,
        moitGUI_QuickModMethod,
        moitGUI_QuickModFromOrigMethod,
        moitAuto
    }

    /// <summary>Interface an order is cancelled from.</summary>
    public enum CancelOrderInterfaceType
    {
        coitGUI = 0,
        coitGUI_Confirm,
        coitGUI_Retry,
        coitGUI_RetryAsMkt,
        coitGUI_BracketMultiAutoDelete,
        coitGUI_BracketAutoDelete,
        coitAuto
    }

    /// <summary>Interface all orders are cancelled from.</summary>
    public enum CancelAllOrdersInterfaceType
    {
        caoitBuySellButton = 0,
        caoitPosition
    }

    /// <summary>Smart order type of a placed order.</summary>
    public enum SmartOrderType
    {
        sotRegular = 0,
        SmartOrderType_Regular = sotRegular,
        SmartOrderType_Bracket = 1
    }

    /// <summary>Groups of contract/account trading preferences.</summary>
    public enum eCATPTypeConstants
    {
        EGeneral = 0,
        EOBSettings,
        EOrderTicket,
        EStops,
        EBracket,
        EQtyTriggeredStops,
        EIceberg
    }
}
