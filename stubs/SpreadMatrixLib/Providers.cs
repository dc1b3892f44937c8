// Stand-in for SpreadMatrixLib, the host application's type library of the spread matrix (a COM type
// library of the native host). The controller the host hands to the wrapper, its data providers and the
// consumer callbacks the client implements. Request ids are ints; -1 marks a failed request.
using System;

namespace SpreadMatrixLib
{
    /// <summary>Quotes of contracts and formulas.</summary>
    public interface IMCQuoteProvider
    {
        /// <summary>Milliseconds between two tick updates.</summary>
        int UpdatesTimeInterval { set; }
        void Subscribe(IMCQuoteConsumer consumer);
        void Unsubscribe(IMCQuoteConsumer consumer);
        void PlaceRequest(ref STickRequest request, out bool isSynchronous, out string reason, out int requestId);
        void CancelRequest(int requestId);
        void GetValue(int requestId, out STick ask, out STick bid, out STick lastTrade, out STick quoteProperties);
        void GetFormatPriceParams(int requestId, out FormatInfoParamsCOM formatParams);
    }

    /// <summary>Quote notifications.</summary>
    public interface IMCQuoteConsumer
    {
        void RequestCompleted(int requestId);
        void RequestFailed(int requestID, string reason);
        /// <summary>nSize <see cref="STick"/> structures laid out back to back at ticks.</summary>
        void Update(int nSize, IntPtr ticks);
    }

    /// <summary>A resolved spread expression.</summary>
    public interface ISpreadExpression
    {
        string AsText { get; }
        short LegsCount { get; }
        bool IsQFormula { get; }
        void GetLegInfo(short legIndex, ref LegInfo legInfo);
        void GetQFormulaInfo(ref Guid guid, ref string code, ref string name, ref string description,
            ref string formula, ref string displayString, ref bool isFormulaAvailable);
    }

    /// <summary>Resolves spread expressions.</summary>
    public interface ISpreadExpressionsProvider
    {
        void Subscribe(ISpreadExpressionsConsumer consumer);
        void Unsubscribe(ISpreadExpressionsConsumer consumer);
        /// <returns>The request id.</returns>
        int PlaceRequest(string expression, out bool isSynchronous, out ISpreadExpression spreadExpression, out string reason);
        void CancelRequest(int requestId);
    }

    /// <summary>Spread expression notifications.</summary>
    public interface ISpreadExpressionsConsumer
    {
        void RequestFailed(int requestID, string reason);
        void RequestCompleted(int requestID, ISpreadExpression expression);
    }

    /// <summary>Contracts of a commodity.</summary>
    public interface ICommodityInfoProvider
    {
        void Subscribe(ICommodityInfoConsumer consumer);
        void Unsubscribe(ICommodityInfoConsumer consumer);
        void PlaceRequest(string commodity, out int requestId);
    }

    /// <summary>Commodity notifications.</summary>
    public interface ICommodityInfoConsumer
    {
        void RequestFailed(int requestID, string reason);
        void Update(int requestID, string[] tradableContracts, string[] displayContracts, string[] allContractsSuffixes,
            string[] allNativeStrategiesSuffixes);
    }

    /// <summary>Position and working orders of contracts in the trading account.</summary>
    public interface IMCAccountStatisticsProvider
    {
        void Subscribe(IMCAccountStatisticsConsumer consumer);
        void Unsubscribe(IMCAccountStatisticsConsumer consumer);
        void PlaceRequest(string contractOrFormula, EAccountStatisticsFilter filter, out bool isSynchronous,
            out string statusMessage, out int requestId);
        void CancelRequest(int requestId);
        void GetValue(int requestId, ref SStatistic statistic);
    }

    /// <summary>Account statistics notifications.</summary>
    public interface IMCAccountStatisticsConsumer
    {
        void Update(int requestId, SStatistic statistic);
        void RequestFailed(int requestId, string reason);
        void RequestCompleted(int requestId);
    }

    /// <summary>Settings of the spread matrix.</summary>
    public interface ISpreadMatrixSettingsProvider
    {
        void Unsubscribe(ISpreadMatrixSettingsConsumer consumer);
    }

    /// <summary>Settings notifications.</summary>
    public interface ISpreadMatrixSettingsConsumer
    {
    }

    /// <summary>Trading enablements of contracts.</summary>
    public interface ISpreadMatrixTREnablementsProvider
    {
        void Subscribe(ISpreadMatrixTREnablementsConsumer consumer);
        void Unsubscribe(ISpreadMatrixTREnablementsConsumer consumer);
        /// <returns>Whether the contract is known.</returns>
        bool GetEnablements(string contract, ref SSpreadMatrixTREnablements enablements);
    }

    /// <summary>Trading enablement notifications.</summary>
    public interface ISpreadMatrixTREnablementsConsumer
    {
        void OnSpreadMatrixTREnablementsUpdate(string contract);
    }

    /// <summary>The trading account of the spread matrix.</summary>
    public interface ISpreadMatrixTradingAccountProvider
    {
        void Subscribe(ISpreadMatrixTradingAccountConsumer consumer);
        void Unsubscribe(ISpreadMatrixTradingAccountConsumer consumer);
        /// <returns>The gateway account id.</returns>
        int GetAccount();
    }

    /// <summary>Trading account notifications.</summary>
    public interface ISpreadMatrixTradingAccountConsumer
    {
        void OnAccountUpdate(int gatewayAccountId);
    }

    /// <summary>Execution pattern of a limit order on a spread: per leg, whether it is primary and its order type.</summary>
    public interface ILimitExecutionPattern
    {
        int LegsCount { get; set; }
        bool GetIsPrimary(int legIndex);
        void SetIsPrimary(int legIndex, bool isPrimary);
        EWatchedOrderTypeCOM GetOrderType(int legIndex);
        void SetOrderType(int legIndex, EWatchedOrderTypeCOM orderType);
        string Serialize();
        void Deserialize(string executionPattern);
    }

    /// <summary>The host's spread matrix: creates the data providers and routes orders and views.</summary>
    public interface ISpreadMatrixController
    {
        IMCQuoteProvider CreateMCQuoteProvider { get; }
        ISpreadExpressionsProvider CreateSpreadExpressionProvider { get; }
        ICommodityInfoProvider CreateCommodityInfoProvider { get; }
        ISpreadMatrixSettingsProvider CreateSettingsProvider { get; }
        IMCAccountStatisticsProvider CreateMCAccountStatisticsProvider { get; }
        ISpreadMatrixTREnablementsProvider SpreadMatrixTREnablementsProvider { get; }
        ISpreadMatrixTradingAccountProvider SpreadMatrixTradingAccountProvider { get; }
        ILimitExecutionPattern CreateExecutionPattern(int legsCount);
        bool IsQuareviaDialect { get; }
        void PlaceMarketOrder(string contract, decimal quantity, bool isBuy, eOMPositionAction positionAction);
        void PlaceLimitOrder(string contract, decimal quantity, bool isBuy, double price, string executionPattern,
            eOMPositionAction positionAction);
        void GetMostLeastLiquidLeg(string symbol, ref int mostLiquidLeg, ref int leastLiquidLeg);
        void LaunchView(ELaunchViewType viewType, string symbol, double price, bool isBid);
        void RiseMessageLog(string message);
        void Dispose();
    }
}
