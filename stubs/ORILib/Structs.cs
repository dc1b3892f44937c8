// Stand-in for ORILib, the host application's order routing, position and account type library
// (a COM type library of the native host). Structures the host fills and the client reads.
using System;

namespace ORILib
{
    /// <summary>Identifies an order: gateway account and order id.</summary>
    public struct COMOrderUID
    {
        public int AccountID;
        public string OrderID;
    }

    /// <summary>Algorithm identification sent with an order.</summary>
    public struct AlgoIdStruct
    {
        public string AlgoDescription;
        public string MiFidAlgoId;
    }

    /// <summary>Gateway side of a trading account.</summary>
    public struct GWAccountStruct
    {
        public int AccountID;
        public string Name;
        public string FCMAccountID;
        public string fcmid;
        public string fcmname;
        public eOMFCMType fcmtype;
        public int viewonly;
        public int AllowExtendedSide;
        public eOMAccountConnectionStatus ConnectionStatus;
    }

    /// <summary>Order placement side of a trading account.</summary>
    public struct OPAccountStruct
    {
        public int AccountID;
        public int MasterID;
    }

    /// <summary>Profiles of the accounts (content not read by the client).</summary>
    public struct AccountProfileArrayStruct
    {
    }

    /// <summary>Order option enablements of the client (content not read by the client).</summary>
    public struct ClientTradingEnablements
    {
    }

    /// <summary>Lots of working, filled and hanging orders of an account.</summary>
    public struct OrderCountStatistics
    {
        public decimal BuyWorkingLots;
        public decimal SellWorkingLots;
        public decimal BuyFilledLots;
        public decimal SellFilledLots;
        public decimal HangLots;
    }

    /// <summary>Place of an order in the exchange queue.</summary>
    public struct SPlaceInQueueData
    {
        public double Price;
        public decimal LotsBefore;
        public int OrdersBefore;
    }

    /// <summary>Filter of a position subscription.</summary>
    public struct PositionInfoContext
    {
        public int AccountID;
        public string FullSymbol;
        public EPositionTracking TrackingType;
        public eOMOrderSide PositionSide;
        public EPositionTrackingDay PositionDay;
        public uint flags;
    }

    /// <summary>Summary of an open position.</summary>
    public struct sNetOpenPosition
    {
        public decimal Quantity;
        public double AveragePrice;
        public double OTE;
        public double ProfitLost;
        public int CurrencyDecimalPlaces;
        public int IsOption;
        public int IsFIT;
        public int IsOTECalculatedAsRequested;
        public int IsCombinedPosition;
        public int WereManualFillsInvolved;
        public int IsSpreadPosition;
    }

    /// <summary>One outright clearing position of a strategy position.</summary>
    public struct sNetOpenPositionDetail
    {
        public string ContractName;
        public EPositionTrackingDay PositionDay;
        public eOMOrderSide PositionSide;
        public decimal Quantity;
        public double AveragePrice;
        public double OTE;
        public double ProfitLost;
        public int CurrencyDecimalPlaces;
        public int WereManualFillsInvolved;
    }

    /// <summary>Name and value type of a TCA metric.</summary>
    public struct sTCAMetricInfo
    {
        public string Name;
        public ETCAMetricType Type;
    }

    /// <summary>Value of a TCA metric; the field that holds it follows Type.</summary>
    public struct sTCAMetricValue
    {
        public ETCAMetricType Type;
        public int bValue;
        public double dValue;
        public long llValue;
        public string sValue;
    }

    /// <summary>Trading settings of a contract root.</summary>
    public struct SContractRootSettings
    {
        public string Instrument;
        public EPositionTracking PosTrackingType;
        /// <summary>1: trading allowed, 2: ADL, 4: open/close orders allowed.</summary>
        public uint InstrumentFlags;
        public int OpenCloseType;
    }
}
