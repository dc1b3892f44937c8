// Stand-in for ORILib, the host application's order routing, position and account type library
// (a COM type library of the native host). The host's providers, and the consumer callbacks the
// client implements and hands to them.
using System;

namespace ORILib
{
    /// <summary>Accounts of a provider, each with its gateway and order placement part.</summary>
    public interface IAccountStructCollection
    {
        uint GetCount();
        OPAccountStruct GetItem(uint index, ref GWAccountStruct gwAccount);
    }

    /// <summary>Currency rates of an account (content not read by the client).</summary>
    public interface ICurrencyRatesDataCollection
    {
    }

    /// <summary>Trading accounts of the logged-on user.</summary>
    public interface IAccountProvider
    {
        IAccountStructCollection GetAccountCollection(bool gatewayAccountsOnly);
        void ConnectAccount(int gatewayAccountId);
    }

    /// <summary>Account notifications.</summary>
    public interface IAccountConsumer
    {
        void UpdateAccounts(bool isGwAccountsUpdated);
        void OnAccountAdded(OPAccountStruct i_opAccountStruct, GWAccountStruct i_gwAccountStruct);
        void OnAccountAddedSync(OPAccountStruct i_opAccountStruct, GWAccountStruct i_gwAccountStruct);
        void OnAccountChanged(OPAccountStruct i_opAccountStruct, uint i_updateMask);
        void OnAccountRemoved(int i_opAccountId, int i_gwAccountId, string i_comment);
        void OnFavouriteAccountsChanged(ulong sender);
        void OnAccountConnectionStateChanged(int i_gwAccountId, eOMAccountConnectionStatus i_status);
        void UpdateAccountProfiles(AccountProfileArrayStruct accountProfilesArray);
        void OnAccountCurrencyRatesChanged(int i_nOPAccountID, ICurrencyRatesDataCollection i_pCurrencyRatesData);
    }

    /// <summary>Trading interface enablements (content not read by the client).</summary>
    public interface IASTIEnablementsData
    {
    }

    /// <summary>Which trading interfaces each account may use.</summary>
    public interface IASTIEnablementsProvider
    {
        IASTIEnablementsData GetEnablementsData();
        bool IsTIEnabled(EOEMTradingInterface tradingInterface, int gatewayAccountId);
    }

    /// <summary>Trading interface enablement notifications.</summary>
    public interface IASTIEnablementsConsumer
    {
        void UpdateTIEnablements(IASTIEnablementsData astiEnablementsData);
    }

    /// <summary>Change of the current trading day of accounts.</summary>
    public interface ICurrentDayChangeProvider
    {
        void SetFilter(int[] gatewayAccountIds, int vintage);
    }

    /// <summary>Current trading day notifications.</summary>
    public interface ICurrentDayChangeConsumer
    {
        /// <summary>Hands the provider over once it is ready.</summary>
        void SetProviderAsync(ICurrentDayChangeProvider provider, ICurrentDayChangeConsumer consumer);
        void OnCurrentDayChange(int i_gwAccountId, int vintage);
    }

    /// <summary>Connection to the trading gateway.</summary>
    public interface IGatewayConnectionProvider
    {
        /// <summary>Links of the gateway connection that are up.</summary>
        EConnectionState State { get; }
        string StateText { get; }
        void Logon();
    }

    /// <summary>Gateway connection notifications.</summary>
    public interface IGatewayConnectionConsumer
    {
        void UpdateState(EConnectionState state, string stateText, string serverAddress, int gwTraderId, int inactivityTimeout);
        void UpdateLogonState(ELogonState state, int secondsToWait, string stateDescription);
        void UpdateDemoMode(bool isDemoMode);
    }

    /// <summary>Contract root settings of the instruments.</summary>
    public interface IContractRootSettingsCollection
    {
        uint GetCount();
        SContractRootSettings GetItem(uint index);
    }

    /// <summary>Instrument and order option enablements.</summary>
    public interface IInstrumentEnablementsProvider
    {
        IContractRootSettingsCollection GetAllContractRootSettings();
        void GetEnablementManagerState(out bool currencyConverterReceived, out bool clientEnablementsReceived,
            out bool instrumentsEnablementsReceived, out bool enablementConnectionState,
            out bool gwExchangeEnablementsReceived);
    }

    /// <summary>Enablement notifications.</summary>
    public interface IInstrumentEnablementsConsumer
    {
        void GWExchangeEnablementsStartExpiration();
        void RebuildGwExchangeEnablements(string[] instruments, int[] exchanges);
        void UpdateInstrumentEnablements(EInstrumentEnablementsUpdateType updateType, bool enablementReceived);
        void UpdateOrderOptionEnablements(ClientTradingEnablements i_clientEnablements, bool i_received);
        void UpdateEnablementsConnectionState(bool connectionState);
    }

    /// <summary>Liquidates or reverses the position of a symbol in an account.</summary>
    public interface ILiquidatePositionsManager
    {
        void LiquidateReverseSymbolAccountPositions(int opAccountId, string symbol, eOMSpeculationType speculationType,
            PlaceOrderInterfaceType interfaceType, bool liquidate);
    }

    /// <summary>Position data of an update: the summary and the outright clearing positions.</summary>
    public interface INetPositionData
    {
        sNetOpenPosition GetPositionSummary();
        uint GetOutrightClearingPositionDetailsSize();
        sNetOpenPositionDetail GetOutrightClearingPositionDetailsItem(uint index);
    }

    /// <summary>Position of a symbol in an account.</summary>
    public interface IPositionProvider
    {
        void SetFilterParams(PositionInfoContext filter, int vintage, bool subscribe);
    }

    /// <summary>Position notifications.</summary>
    public interface IPositionConsumer
    {
        /// <summary>Hands the provider over once it is ready.</summary>
        void SetProviderAsync(IPositionProvider provider, IPositionConsumer consumer);
        void UpdatePosition(int vintage, INetPositionData positionData, uint positionUpdateMode);
    }

    /// <summary>Order events of the orders a filter selects.</summary>
    public interface IOrderEventProvider
    {
        void SetFilter(IOMQueryOrdersFilter filter, bool statisticsOnly, int vintage);
    }

    /// <summary>Order event notifications.</summary>
    public interface IOrderEventConsumer
    {
        /// <summary>Hands the provider over once it is ready.</summary>
        void SetProviderAsync(IOrderEventProvider provider, IOrderEventConsumer consumer);
        void NotifyOrderStatusUpdate(int i_vintage, IOMOrderStatusRetriever orderStatusRetriever);
        void UpdateLegOrderStatus(int i_vintage, ref COMOrderUID orderGuid, IOMSynthStrategyOrderData strategyOrderData, IOMOrderStatus orderStatus);
        void UpdateOrderStatistics(int i_vintage, ref OrderCountStatistics orderCounts);
    }

    /// <summary>Places, modifies and cancels orders.</summary>
    public interface IOrderProvider
    {
        void PrepareTradingOnSymbol(string symbol, int gatewayAccountId, ulong entityId);
        void CompleteTradingOnSymbol(ulong entityId);
        void PlaceOrder(string symbol, bool confirmed, IOMPlaceOrder order, AlgoIdStruct algoId,
            EConnectionState connectionState, EUILevel uiLevel, PlaceOrderInterfaceType interfaceType, string comment,
            IPositionQuantityCollection positionQuantities, int flags, bool checkLimits, out IOrderRoutingResult result);
        void PlaceBracketOrder(string symbol, IOMPlaceOrder order, AlgoIdStruct algoId,
            EConnectionState connectionState, EUILevel uiLevel, PlaceOrderInterfaceType interfaceType, string comment,
            IPositionQuantityCollection positionQuantities, bool checkLimits, out IOrderRoutingResult result);
        void ModifyOrder(string symbol, bool confirmed, IOMC2SModOrder modification, IOMOrderStatus orderStatus,
            EConnectionState connectionState, EUILevel uiLevel, ModifyOrderInterfaceType interfaceType,
            IPositionQuantityCollection positionQuantities, bool checkLimits, out IOrderRoutingResult result);
        void CancelOrder(string symbol, IOMC2SCancelOrder cancellation, EUILevel uiLevel,
            CancelOrderInterfaceType interfaceType, EConnectionState connectionState, out IOrderRoutingResult result);
        bool CancelAllOrders(bool confirmed, string symbol, IOMAccount account, string comment, eOMOrderSide side,
            AlgoIdStruct algoId, EUILevel uiLevel, eOMParkedFlag parkedFlag, CancelAllOrdersInterfaceType interfaceType);
        void RequestQuotes(string symbol, IOMC2SQuoteRequest request);
    }

    /// <summary>Place of the orders of a symbol in the exchange queue.</summary>
    public interface IPlaceInQueueProvider
    {
        void SetFilter(int gatewayAccountId, string orderId, string symbol, int vintage);
    }

    /// <summary>Place-in-queue notifications.</summary>
    public interface IPlaceInQueueConsumer
    {
        /// <summary>Hands the provider over once it is ready.</summary>
        void SetProviderAsync(IPlaceInQueueProvider provider, IPlaceInQueueConsumer consumer);
        void OnPlaceInQueueUpdate(COMOrderUID orderUID, SPlaceInQueueData data, int vintage);
    }

    /// <summary>Order queries.</summary>
    public interface IQueryProvider
    {
        void PlaceQueryOrders(IQueryConsumer consumer, IOMC2SQueryOrders query, string source, eOMQueryRequestType requestType);
    }

    /// <summary>Order query responses.</summary>
    public interface IQueryConsumer
    {
        void ProcessQueryResponse(IOMS2CQueryResponse queryResponse);
    }

    /// <summary>Synthetic strategies.</summary>
    public interface ISynthStrategyProvider
    {
        void AddSynthStrategy(string symbol);
    }

    /// <summary>TCA metrics known to the host.</summary>
    public interface ITCAMetricInfoCollection
    {
        uint Count { get; }
        sTCAMetricInfo this[uint index] { get; }
    }

    /// <summary>Values of a TCA metric, oldest first.</summary>
    public interface ITCAMetricValueCollection
    {
        uint Count { get; }
        sTCAMetricValue this[uint index] { get; }
    }

    /// <summary>List of the TCA metrics.</summary>
    public interface ITCAMetricsListProvider
    {
    }

    /// <summary>TCA metric list notifications.</summary>
    public interface ITCAMetricsListConsumer
    {
        /// <summary>Hands the provider over once it is ready.</summary>
        void SetProviderAsync(ITCAMetricsListProvider provider, ITCAMetricsListConsumer consumer);
        void Update(ITCAMetricInfoCollection tcaMetrics);
    }

    /// <summary>Values of a TCA metric of an order.</summary>
    public interface ITCAMetricValueProvider
    {
        void SetFilter(COMOrderUID orderUID, string metricName, int vintage);
    }

    /// <summary>TCA metric value notifications.</summary>
    public interface ITCAMetricValueConsumer
    {
        /// <summary>Hands the provider over once it is ready.</summary>
        void SetProviderAsync(ITCAMetricValueProvider provider, ITCAMetricValueConsumer consumer);
        void Update(ITCAMetricValueCollection metricValues, int vintage);
        void Clear(int vintage);
    }

    /// <summary>One group of trading preferences; values are read and staged by setting id.</summary>
    public interface ITradingPreferences
    {
        bool GetValueBool(int settingId);
        int GetValueInt(int settingId);
        double GetValueDouble(int settingId);
        ulong GetValueUInt64(int settingId);
        decimal GetValueDecimal(int settingId);
        string GetValueString(int settingId);
        void SetValueBool(int settingId, bool value);
        void SetValueInt(int settingId, int value);
        void SetValueUInt64(int settingId, ulong value);
        /// <summary>Applies the staged values; returns the local trading state flags.</summary>
        uint ApplyChanges(bool notify, uint localTradingState);
    }

    /// <summary>Global and contract/account trading preferences.</summary>
    public interface ITradingPreferencesManager
    {
        ITradingPreferences GetGlobalTP();
        ITradingPreferences GetCAPrefs(int preferencesType, string contract, int gatewayAccountId, bool readOnly);
    }

    /// <summary>Trading preference change notifications.</summary>
    public interface ITPNotificationProvider
    {
    }

    /// <summary>Trading preference change callback.</summary>
    public interface ITPNotificationConsumer
    {
        void OnTPChanged(uint flag);
    }

    /// <summary>Names the user events of order actions.</summary>
    public interface IUENameProvider
    {
        string GetNextPlaceOrderUEName(PlaceOrderInterfaceType interfaceType, PlaceOrderInterfaceSubtype interfaceSubtype,
            SmartOrderType smartOrderType, string algoId, string algoDescription);
        string GetNextCancelOrderUEName(CancelOrderInterfaceType interfaceType);
        string GetNextModifyOrderUEName(ModifyOrderInterfaceType interfaceType);
    }
}
