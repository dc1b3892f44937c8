// Stand-in for SpreadMatrixLib, the host application's type library of the spread matrix (a COM type
// library of the native host). Enumerations.
using System;

namespace SpreadMatrixLib
{
    /// <summary>Quote data a subscription asks for (flags).</summary>
    [Flags]
    public enum ETickFilter
    {
        tfNone = 0,
        tfLastTrade = 1,
        tfTradedVolume = 2,
        eTrade = 4,
        eOptQuote = 8,
        eOptVolume = 16,
        eCalcQuote = 32
    }

    /// <summary>Kind of a tick.</summary>
    public enum ETickType
    {
        ttBid = 0,
        ttAsk,
        ttOffer,
        ttTradedVolume
    }

    /// <summary>Account statistics a subscription asks for (flags).</summary>
    [Flags]
    public enum EAccountStatisticsFilter
    {
        ePosition = 1,
        eOpenInterest = 2,
        eWorkingOrders = 4
    }

    /// <summary>Contract type of a spread leg.</summary>
    public enum EContractType
    {
        eCtFutures = 0,
        eCtOptionOnFutures,
        eCtOptionOnPhysical,
        /// <summary>A futures leg: the same value as <see cref="eCtFutures"/>, both name the leg's one field.</summary>
        contTypeFuture = eCtFutures,
        contTypePit = eCtOptionOnPhysical + 2,
        contTypeSpot
    }

    /// <summary>View the controller launches.</summary>
    public enum ELaunchViewType
    {
        VT_DEFAULT = 0,
        VT_CHART,
        VT_TRADING
    }

    /// <summary>Order type of a leg of an execution pattern.</summary>
    public enum EWatchedOrderTypeCOM
    {
        EWOT_COM_Market = 0,
        EWOT_COM_Limit
    }

    /// <summary>Effect of an order on the position.</summary>
    public enum eOMPositionAction
    {
        emAutoDetect = 0,
        emOpenNew,
        emClose,
        emCloseOpen,
        emOpenClose
    }
}
