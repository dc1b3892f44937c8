/*
 * Declares the subscribe and unsubscribe entry points for the events of the COM object's
 * _ICQGCELEvents source interface, as add_ and remove_ pairs that each take one strongly typed
 * handler delegate. Subscribing through this interface calls the event's add_ method and
 * unsubscribing calls its remove_ method, and the ComEventInterface attribute routes both to the
 * provider type. The handler types fix the argument lists, which match the callbacks of
 * _ICQGCELEvents_SinkHelper, so a handler receives exactly the arguments the sink was called with.
 * FHidden keeps the interface from type-library browsers and ComVisible(false) keeps it from COM.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The events of _ICQGCELEvents as a managed caller adds and removes handlers: one add_ and one
    /// remove_ method for each event _ICQGCELEvents_EventProvider implements. The runtime creates
    /// the provider for the COM object and forwards each call to its method of the same name.
    /// </summary>
    [ComEventInterface(typeof(_ICQGCELEvents), typeof(_ICQGCELEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _ICQGCELEvents_Event
    {
        /// <summary>
        /// Delegates compare equal only when they wrap the same method on the same target. Code
        /// that subscribes with a lambda should keep that delegate in a variable and pass the same
        /// one to remove_AccountChanged later, because a new lambda written the same way would not
        /// match.
        /// </summary>
        void add_AccountChanged(_ICQGCELEvents_AccountChangedEventHandler handler);

        /// <summary>
        /// Each remove_ takes the same delegate type as its add_, so passing a handler typed for
        /// another event is a compile error even when the two signatures look alike.
        /// </summary>
        void remove_AccountChanged(_ICQGCELEvents_AccountChangedEventHandler handler);

        /// <summary>
        /// AdvancedStudyAdded hands the handler the QUAREVIAAdvancedStudy object alone, as the
        /// sink's callback of that name forwards it. Unlike the Inserted, Removed and Updated
        /// events of this family, no index comes with it.
        /// </summary>
        void add_AdvancedStudyAdded(_ICQGCELEvents_AdvancedStudyAddedEventHandler handler);

        void remove_AdvancedStudyAdded(_ICQGCELEvents_AdvancedStudyAddedEventHandler handler);

        void add_AdvancedStudyDefinitionsResolved(_ICQGCELEvents_AdvancedStudyDefinitionsResolvedEventHandler handler);

        void remove_AdvancedStudyDefinitionsResolved(_ICQGCELEvents_AdvancedStudyDefinitionsResolvedEventHandler handler);

        /// <summary>
        /// AdvancedStudyInserted handlers get the study object and then index_, an int the sink
        /// forwards exactly as the COM side sent it, with no range check on the way.
        /// </summary>
        void add_AdvancedStudyInserted(_ICQGCELEvents_AdvancedStudyInsertedEventHandler handler);

        void remove_AdvancedStudyInserted(_ICQGCELEvents_AdvancedStudyInsertedEventHandler handler);

        /// <summary>
        /// AdvancedStudyRemoved uses the same two arguments as Inserted, so one method with a
        /// matching signature can serve both through separate delegates.
        /// </summary>
        void add_AdvancedStudyRemoved(_ICQGCELEvents_AdvancedStudyRemovedEventHandler handler);

        void remove_AdvancedStudyRemoved(_ICQGCELEvents_AdvancedStudyRemovedEventHandler handler);

        void add_AdvancedStudyResolved(_ICQGCELEvents_AdvancedStudyResolvedEventHandler handler);

        void remove_AdvancedStudyResolved(_ICQGCELEvents_AdvancedStudyResolvedEventHandler handler);

        /// <summary>
        /// AdvancedStudyUpdated also pairs the study with index_. A handler can tell the three
        /// index-carrying events apart only by which add_ it was registered with.
        /// </summary>
        void add_AdvancedStudyUpdated(_ICQGCELEvents_AdvancedStudyUpdatedEventHandler handler);

        void remove_AdvancedStudyUpdated(_ICQGCELEvents_AdvancedStudyUpdatedEventHandler handler);

        void add_AlgorithmicOrderPlaced(_ICQGCELEvents_AlgorithmicOrderPlacedEventHandler handler);

        void remove_AlgorithmicOrderPlaced(_ICQGCELEvents_AlgorithmicOrderPlacedEventHandler handler);

        void add_AlgorithmicOrderRegistrationComplete(_ICQGCELEvents_AlgorithmicOrderRegistrationCompleteEventHandler handler);

        void remove_AlgorithmicOrderRegistrationComplete(_ICQGCELEvents_AlgorithmicOrderRegistrationCompleteEventHandler handler);

        void add_AllOrdersCanceled(_ICQGCELEvents_AllOrdersCanceledEventHandler handler);

        void remove_AllOrdersCanceled(_ICQGCELEvents_AllOrdersCanceledEventHandler handler);

        void add_AuthenticationStatusChanged(_ICQGCELEvents_AuthenticationStatusChangedEventHandler handler);

        void remove_AuthenticationStatusChanged(_ICQGCELEvents_AuthenticationStatusChangedEventHandler handler);

        void add_BarsTimestampsResolved(_ICQGCELEvents_BarsTimestampsResolvedEventHandler handler);

        void remove_BarsTimestampsResolved(_ICQGCELEvents_BarsTimestampsResolvedEventHandler handler);

        /// <summary>
        /// CELStarted carries no arguments. The sink calls the handler with an empty list, so the
        /// only thing a handler learns is that the COM object raised the event.
        /// </summary>
        void add_CELStarted(_ICQGCELEvents_CELStartedEventHandler handler);

        void remove_CELStarted(_ICQGCELEvents_CELStartedEventHandler handler);

        /// <summary>
        /// CommodityInstrumentsResolved handlers receive three values in this order: the commodity
        /// code as a string marshaled from a BSTR, an eInstrumentType value, and a
        /// QUAREVIACommodityInstruments object marshaled as a COM interface pointer.
        /// </summary>
        void add_CommodityInstrumentsResolved(_ICQGCELEvents_CommodityInstrumentsResolvedEventHandler handler);

        void remove_CommodityInstrumentsResolved(_ICQGCELEvents_CommodityInstrumentsResolvedEventHandler handler);

        /// <summary>
        /// The condition events repeat the study pattern. ConditionAdded passes the
        /// QUAREVIACondition alone, while ConditionInserted, ConditionRemoved and ConditionUpdated
        /// add index_ as a second int argument.
        /// </summary>
        void add_ConditionAdded(_ICQGCELEvents_ConditionAddedEventHandler handler);

        void remove_ConditionAdded(_ICQGCELEvents_ConditionAddedEventHandler handler);

        void add_ConditionDefinitionsResolved(_ICQGCELEvents_ConditionDefinitionsResolvedEventHandler handler);

        void remove_ConditionDefinitionsResolved(_ICQGCELEvents_ConditionDefinitionsResolvedEventHandler handler);

        void add_ConditionInserted(_ICQGCELEvents_ConditionInsertedEventHandler handler);

        void remove_ConditionInserted(_ICQGCELEvents_ConditionInsertedEventHandler handler);

        void add_ConditionRemoved(_ICQGCELEvents_ConditionRemovedEventHandler handler);

        void remove_ConditionRemoved(_ICQGCELEvents_ConditionRemovedEventHandler handler);

        void add_ConditionResolved(_ICQGCELEvents_ConditionResolvedEventHandler handler);

        void remove_ConditionResolved(_ICQGCELEvents_ConditionResolvedEventHandler handler);

        void add_ConditionUpdated(_ICQGCELEvents_ConditionUpdatedEventHandler handler);

        void remove_ConditionUpdated(_ICQGCELEvents_ConditionUpdatedEventHandler handler);

        /// <summary>
        /// ConstantVolumeBarsAdded passes a QUAREVIAConstantVolumeBars object alone. The Inserted,
        /// Removed and Updated handlers below take that object and then index_, in that order.
        /// </summary>
        void add_ConstantVolumeBarsAdded(_ICQGCELEvents_ConstantVolumeBarsAddedEventHandler handler);

        void remove_ConstantVolumeBarsAdded(_ICQGCELEvents_ConstantVolumeBarsAddedEventHandler handler);

        void add_ConstantVolumeBarsInserted(_ICQGCELEvents_ConstantVolumeBarsInsertedEventHandler handler);

        void remove_ConstantVolumeBarsInserted(_ICQGCELEvents_ConstantVolumeBarsInsertedEventHandler handler);

        void add_ConstantVolumeBarsRemoved(_ICQGCELEvents_ConstantVolumeBarsRemovedEventHandler handler);

        void remove_ConstantVolumeBarsRemoved(_ICQGCELEvents_ConstantVolumeBarsRemovedEventHandler handler);

        void add_ConstantVolumeBarsResolved(_ICQGCELEvents_ConstantVolumeBarsResolvedEventHandler handler);

        void remove_ConstantVolumeBarsResolved(_ICQGCELEvents_ConstantVolumeBarsResolvedEventHandler handler);

        void add_ConstantVolumeBarsUpdated(_ICQGCELEvents_ConstantVolumeBarsUpdatedEventHandler handler);

        void remove_ConstantVolumeBarsUpdated(_ICQGCELEvents_ConstantVolumeBarsUpdatedEventHandler handler);

        /// <summary>
        /// CurrencyRatesChanged gives the handler one QUAREVIACurrencyRates object and nothing
        /// more.
        /// </summary>
        void add_CurrencyRatesChanged(_ICQGCELEvents_CurrencyRatesChangedEventHandler handler);

        void remove_CurrencyRatesChanged(_ICQGCELEvents_CurrencyRatesChangedEventHandler handler);

        void add_CustomSessionsResolved(_ICQGCELEvents_CustomSessionsResolvedEventHandler handler);

        void remove_CustomSessionsResolved(_ICQGCELEvents_CustomSessionsResolvedEventHandler handler);

        /// <summary>
        /// CustomStudyAdded passes a QUAREVIACustomStudy alone. CustomStudyInserted,
        /// CustomStudyRemoved and CustomStudyUpdated pass the same object and then index_.
        /// </summary>
        void add_CustomStudyAdded(_ICQGCELEvents_CustomStudyAddedEventHandler handler);

        void remove_CustomStudyAdded(_ICQGCELEvents_CustomStudyAddedEventHandler handler);

        void add_CustomStudyDefinitionsResolved(_ICQGCELEvents_CustomStudyDefinitionsResolvedEventHandler handler);

        void remove_CustomStudyDefinitionsResolved(_ICQGCELEvents_CustomStudyDefinitionsResolvedEventHandler handler);

        void add_CustomStudyInserted(_ICQGCELEvents_CustomStudyInsertedEventHandler handler);

        void remove_CustomStudyInserted(_ICQGCELEvents_CustomStudyInsertedEventHandler handler);

        void add_CustomStudyRemoved(_ICQGCELEvents_CustomStudyRemovedEventHandler handler);

        void remove_CustomStudyRemoved(_ICQGCELEvents_CustomStudyRemovedEventHandler handler);

        void add_CustomStudyResolved(_ICQGCELEvents_CustomStudyResolvedEventHandler handler);

        void remove_CustomStudyResolved(_ICQGCELEvents_CustomStudyResolvedEventHandler handler);

        void add_CustomStudyUpdated(_ICQGCELEvents_CustomStudyUpdatedEventHandler handler);

        void remove_CustomStudyUpdated(_ICQGCELEvents_CustomStudyUpdatedEventHandler handler);

        /// <summary>
        /// DataConnectionStatusChanged passes the new status as eConnectionStatus, the same enum
        /// GWConnectionStatusChanged uses. ICConnectionStatusChanged passes eICConnectionStatus
        /// instead, so one handler method can serve the first two events but not the third.
        /// </summary>
        void add_DataConnectionStatusChanged(_ICQGCELEvents_DataConnectionStatusChangedEventHandler handler);

        void remove_DataConnectionStatusChanged(_ICQGCELEvents_DataConnectionStatusChangedEventHandler handler);

        /// <summary>
        /// DataError handlers get the error as a plain object, marshaled from IDispatch, followed
        /// by its description as a string. Reaching members of the error object needs a cast to a
        /// known interface or a late-bound call.
        /// </summary>
        void add_DataError(_ICQGCELEvents_DataErrorEventHandler handler);

        void remove_DataError(_ICQGCELEvents_DataErrorEventHandler handler);

        void add_DataSourceSymbolsResolved(_ICQGCELEvents_DataSourceSymbolsResolvedEventHandler handler);

        void remove_DataSourceSymbolsResolved(_ICQGCELEvents_DataSourceSymbolsResolvedEventHandler handler);

        void add_DataSourcesResolved(_ICQGCELEvents_DataSourcesResolvedEventHandler handler);

        void remove_DataSourcesResolved(_ICQGCELEvents_DataSourcesResolvedEventHandler handler);

        /// <summary>
        /// ExpressionAdded passes a QUAREVIAExpression alone. ExpressionInserted, ExpressionRemoved
        /// and ExpressionUpdated take that object followed by index_.
        /// </summary>
        void add_ExpressionAdded(_ICQGCELEvents_ExpressionAddedEventHandler handler);

        void remove_ExpressionAdded(_ICQGCELEvents_ExpressionAddedEventHandler handler);

        void add_ExpressionInserted(_ICQGCELEvents_ExpressionInsertedEventHandler handler);

        void remove_ExpressionInserted(_ICQGCELEvents_ExpressionInsertedEventHandler handler);

        void add_ExpressionRemoved(_ICQGCELEvents_ExpressionRemovedEventHandler handler);

        void remove_ExpressionRemoved(_ICQGCELEvents_ExpressionRemovedEventHandler handler);

        void add_ExpressionResolved(_ICQGCELEvents_ExpressionResolvedEventHandler handler);

        void remove_ExpressionResolved(_ICQGCELEvents_ExpressionResolvedEventHandler handler);

        void add_ExpressionUpdated(_ICQGCELEvents_ExpressionUpdatedEventHandler handler);

        void remove_ExpressionUpdated(_ICQGCELEvents_ExpressionUpdatedEventHandler handler);

        /// <summary>
        /// GWConnectionStatusChanged passes one eConnectionStatus value, new_status, and nothing
        /// else.
        /// </summary>
        void add_GWConnectionStatusChanged(_ICQGCELEvents_GWConnectionStatusChangedEventHandler handler);

        void remove_GWConnectionStatusChanged(_ICQGCELEvents_GWConnectionStatusChangedEventHandler handler);

        /// <summary>
        /// GWEnvironmentChanged passes an eGWEnvChangeCode, then account_id, then phase_. The last
        /// two are both int, so a handler that swaps them still compiles and reads the wrong value
        /// without any warning.
        /// </summary>
        void add_GWEnvironmentChanged(_ICQGCELEvents_GWEnvironmentChangedEventHandler handler);

        void remove_GWEnvironmentChanged(_ICQGCELEvents_GWEnvironmentChangedEventHandler handler);

        void add_HistoricalSessionsResolved(_ICQGCELEvents_HistoricalSessionsResolvedEventHandler handler);

        void remove_HistoricalSessionsResolved(_ICQGCELEvents_HistoricalSessionsResolvedEventHandler handler);

        /// <summary>
        /// ICConnectionStatusChanged passes a single eICConnectionStatus value.
        /// </summary>
        void add_ICConnectionStatusChanged(_ICQGCELEvents_ICConnectionStatusChangedEventHandler handler);

        void remove_ICConnectionStatusChanged(_ICQGCELEvents_ICConnectionStatusChangedEventHandler handler);

        /// <summary>
        /// IncorrectSymbol gives the handler the symbol string alone, marshaled from a BSTR.
        /// </summary>
        void add_IncorrectSymbol(_ICQGCELEvents_IncorrectSymbolEventHandler handler);

        void remove_IncorrectSymbol(_ICQGCELEvents_IncorrectSymbolEventHandler handler);

        /// <summary>
        /// InstrumentChanged passes the QUAREVIAInstrument, then a QUAREVIAQuotes object named
        /// ChangedQuotes, then a QUAREVIAInstrumentProperties object named ChangedProperties, each
        /// marshaled as a COM interface pointer.
        /// </summary>
        void add_InstrumentChanged(_ICQGCELEvents_InstrumentChangedEventHandler handler);

        void remove_InstrumentChanged(_ICQGCELEvents_InstrumentChangedEventHandler handler);

        /// <summary>
        /// InstrumentDOMChanged passes the instrument and two CQGDOMQuotes objects,
        /// ChangedDOMQuotes first and RemovedDOMQuotes second. Both share one type, so a handler
        /// that mixes up their order still compiles.
        /// </summary>
        void add_InstrumentDOMChanged(_ICQGCELEvents_InstrumentDOMChangedEventHandler handler);

        void remove_InstrumentDOMChanged(_ICQGCELEvents_InstrumentDOMChangedEventHandler handler);

        /// <summary>
        /// InstrumentSubscribed hands over the symbol string first and the QUAREVIAInstrument
        /// second.
        /// </summary>
        void add_InstrumentSubscribed(_ICQGCELEvents_InstrumentSubscribedEventHandler handler);

        void remove_InstrumentSubscribed(_ICQGCELEvents_InstrumentSubscribedEventHandler handler);

        /// <summary>
        /// InstrumentsGroupChanged passes an eChangeType, the QUAREVIAInstrumentsGroup, and a
        /// QUAREVIAStringCollection named pChangedInstruments, in that order.
        /// </summary>
        void add_InstrumentsGroupChanged(_ICQGCELEvents_InstrumentsGroupChangedEventHandler handler);

        void remove_InstrumentsGroupChanged(_ICQGCELEvents_InstrumentsGroupChangedEventHandler handler);

        /// <summary>
        /// InstrumentsGroupResolved passes the group and a QUAREVIAError in the same call, so one
        /// invocation gives the handler both.
        /// </summary>
        void add_InstrumentsGroupResolved(_ICQGCELEvents_InstrumentsGroupResolvedEventHandler handler);

        void remove_InstrumentsGroupResolved(_ICQGCELEvents_InstrumentsGroupResolvedEventHandler handler);

        /// <summary>
        /// IsReady's handler gives a value back. The sink passes its by-ref eReadyStatus slot to
        /// the handler as out, so the handler cannot read the status the COM side sent and must
        /// assign one before returning normally. That assignment is what the COM caller reads once
        /// the callback returns.
        /// </summary>
        void add_IsReady(_ICQGCELEvents_IsReadyEventHandler handler);

        void remove_IsReady(_ICQGCELEvents_IsReadyEventHandler handler);

        /// <summary>
        /// LineTimeChanged passes the new line time as a System.DateTime value.
        /// </summary>
        void add_LineTimeChanged(_ICQGCELEvents_LineTimeChangedEventHandler handler);

        void remove_LineTimeChanged(_ICQGCELEvents_LineTimeChangedEventHandler handler);

        /// <summary>
        /// ManualFillChanged passes the QUAREVIAManualFill followed by modify_type, an
        /// eManualFillUpdateType value.
        /// </summary>
        void add_ManualFillChanged(_ICQGCELEvents_ManualFillChangedEventHandler handler);

        void remove_ManualFillChanged(_ICQGCELEvents_ManualFillChangedEventHandler handler);

        void add_ManualFillUpdateResolved(_ICQGCELEvents_ManualFillUpdateResolvedEventHandler handler);

        void remove_ManualFillUpdateResolved(_ICQGCELEvents_ManualFillUpdateResolvedEventHandler handler);

        void add_ManualFillsResolved(_ICQGCELEvents_ManualFillsResolvedEventHandler handler);

        void remove_ManualFillsResolved(_ICQGCELEvents_ManualFillsResolvedEventHandler handler);

        /// <summary>
        /// OnIdle, like CELStarted, calls its handler with no arguments.
        /// </summary>
        void add_OnIdle(_ICQGCELEvents_OnIdleEventHandler handler);

        void remove_OnIdle(_ICQGCELEvents_OnIdleEventHandler handler);

        void add_OnQueryProgress(_ICQGCELEvents_OnQueryProgressEventHandler handler);

        void remove_OnQueryProgress(_ICQGCELEvents_OnQueryProgressEventHandler handler);

        void add_OrderChanged(_ICQGCELEvents_OrderChangedEventHandler handler);

        void remove_OrderChanged(_ICQGCELEvents_OrderChangedEventHandler handler);

        void add_PasswordChanged(_ICQGCELEvents_PasswordChangedEventHandler handler);

        void remove_PasswordChanged(_ICQGCELEvents_PasswordChangedEventHandler handler);

        /// <summary>
        /// PointAndFigureBarsAdded passes a QUAREVIAPointAndFigureBars object alone. Its Inserted,
        /// Removed and Updated events pass the same object followed by index_.
        /// </summary>
        void add_PointAndFigureBarsAdded(_ICQGCELEvents_PointAndFigureBarsAddedEventHandler handler);

        void remove_PointAndFigureBarsAdded(_ICQGCELEvents_PointAndFigureBarsAddedEventHandler handler);

        void add_PointAndFigureBarsInserted(_ICQGCELEvents_PointAndFigureBarsInsertedEventHandler handler);

        void remove_PointAndFigureBarsInserted(_ICQGCELEvents_PointAndFigureBarsInsertedEventHandler handler);

        void add_PointAndFigureBarsRemoved(_ICQGCELEvents_PointAndFigureBarsRemovedEventHandler handler);

        void remove_PointAndFigureBarsRemoved(_ICQGCELEvents_PointAndFigureBarsRemovedEventHandler handler);

        void add_PointAndFigureBarsResolved(_ICQGCELEvents_PointAndFigureBarsResolvedEventHandler handler);

        void remove_PointAndFigureBarsResolved(_ICQGCELEvents_PointAndFigureBarsResolvedEventHandler handler);

        void add_PointAndFigureBarsUpdated(_ICQGCELEvents_PointAndFigureBarsUpdatedEventHandler handler);

        void remove_PointAndFigureBarsUpdated(_ICQGCELEvents_PointAndFigureBarsUpdatedEventHandler handler);

        void add_PositionsStatementResolved(_ICQGCELEvents_PositionsStatementResolvedEventHandler handler);

        void remove_PositionsStatementResolved(_ICQGCELEvents_PositionsStatementResolvedEventHandler handler);

        void add_QFormulaDefinitionsResolved(_ICQGCELEvents_QFormulaDefinitionsResolvedEventHandler handler);

        void remove_QFormulaDefinitionsResolved(_ICQGCELEvents_QFormulaDefinitionsResolvedEventHandler handler);

        void add_StrategyDefinitionProgress(_ICQGCELEvents_StrategyDefinitionProgressEventHandler handler);

        void remove_StrategyDefinitionProgress(_ICQGCELEvents_StrategyDefinitionProgressEventHandler handler);

        /// <summary>
        /// SubMinuteBarsAdded, SubMinuteBarsInserted and SubMinuteBarsRemoved pass a
        /// QUAREVIASubMinuteBars object, while SubMinuteBarsUpdated passes a CQGSubMinuteBars
        /// object. Check the parameter type when writing a handler for each.
        /// </summary>
        void add_SubMinuteBarsAdded(_ICQGCELEvents_SubMinuteBarsAddedEventHandler handler);

        void remove_SubMinuteBarsAdded(_ICQGCELEvents_SubMinuteBarsAddedEventHandler handler);

        void add_SubMinuteBarsInserted(_ICQGCELEvents_SubMinuteBarsInsertedEventHandler handler);

        void remove_SubMinuteBarsInserted(_ICQGCELEvents_SubMinuteBarsInsertedEventHandler handler);

        void add_SubMinuteBarsRemoved(_ICQGCELEvents_SubMinuteBarsRemovedEventHandler handler);

        void remove_SubMinuteBarsRemoved(_ICQGCELEvents_SubMinuteBarsRemovedEventHandler handler);

        void add_SubMinuteBarsResolved(_ICQGCELEvents_SubMinuteBarsResolvedEventHandler handler);

        void remove_SubMinuteBarsResolved(_ICQGCELEvents_SubMinuteBarsResolvedEventHandler handler);

        void add_SubMinuteBarsUpdated(_ICQGCELEvents_SubMinuteBarsUpdatedEventHandler handler);

        void remove_SubMinuteBarsUpdated(_ICQGCELEvents_SubMinuteBarsUpdatedEventHandler handler);

        void add_SummariesStatementResolved(_ICQGCELEvents_SummariesStatementResolvedEventHandler handler);

        void remove_SummariesStatementResolved(_ICQGCELEvents_SummariesStatementResolvedEventHandler handler);

        /// <summary>
        /// The TFlowBars events pass a CQGTFlowBars object. Added passes it alone, and Inserted,
        /// Removed and Updated add index_.
        /// </summary>
        void add_TFlowBarsAdded(_ICQGCELEvents_TFlowBarsAddedEventHandler handler);

        void remove_TFlowBarsAdded(_ICQGCELEvents_TFlowBarsAddedEventHandler handler);

        void add_TFlowBarsInserted(_ICQGCELEvents_TFlowBarsInsertedEventHandler handler);

        void remove_TFlowBarsInserted(_ICQGCELEvents_TFlowBarsInsertedEventHandler handler);

        void add_TFlowBarsRemoved(_ICQGCELEvents_TFlowBarsRemovedEventHandler handler);

        void remove_TFlowBarsRemoved(_ICQGCELEvents_TFlowBarsRemovedEventHandler handler);

        void add_TFlowBarsResolved(_ICQGCELEvents_TFlowBarsResolvedEventHandler handler);

        void remove_TFlowBarsResolved(_ICQGCELEvents_TFlowBarsResolvedEventHandler handler);

        void add_TFlowBarsUpdated(_ICQGCELEvents_TFlowBarsUpdatedEventHandler handler);

        void remove_TFlowBarsUpdated(_ICQGCELEvents_TFlowBarsUpdatedEventHandler handler);

        /// <summary>
        /// TicksAdded passes the CQGTicks object together with added_ticks_count as an int. The
        /// sink forwards the count without checking it.
        /// </summary>
        void add_TicksAdded(_ICQGCELEvents_TicksAddedEventHandler handler);

        void remove_TicksAdded(_ICQGCELEvents_TicksAddedEventHandler handler);

        void add_TicksResolved(_ICQGCELEvents_TicksResolvedEventHandler handler);

        void remove_TicksResolved(_ICQGCELEvents_TicksResolvedEventHandler handler);

        /// <summary>
        /// The TimedBars events pass a CQGTimedBars object, alone for Added and followed by index_
        /// for Inserted, Removed and Updated.
        /// </summary>
        void add_TimedBarsAdded(_ICQGCELEvents_TimedBarsAddedEventHandler handler);

        void remove_TimedBarsAdded(_ICQGCELEvents_TimedBarsAddedEventHandler handler);

        void add_TimedBarsInserted(_ICQGCELEvents_TimedBarsInsertedEventHandler handler);

        void remove_TimedBarsInserted(_ICQGCELEvents_TimedBarsInsertedEventHandler handler);

        void add_TimedBarsRemoved(_ICQGCELEvents_TimedBarsRemovedEventHandler handler);

        void remove_TimedBarsRemoved(_ICQGCELEvents_TimedBarsRemovedEventHandler handler);

        void add_TimedBarsResolved(_ICQGCELEvents_TimedBarsResolvedEventHandler handler);

        void remove_TimedBarsResolved(_ICQGCELEvents_TimedBarsResolvedEventHandler handler);

        void add_TimedBarsUpdated(_ICQGCELEvents_TimedBarsUpdatedEventHandler handler);

        void remove_TimedBarsUpdated(_ICQGCELEvents_TimedBarsUpdatedEventHandler handler);

        void add_TradableCommoditiesResolved(_ICQGCELEvents_TradableCommoditiesResolvedEventHandler handler);

        void remove_TradableCommoditiesResolved(_ICQGCELEvents_TradableCommoditiesResolvedEventHandler handler);

        void add_TradableExchangesResolved(_ICQGCELEvents_TradableExchangesResolvedEventHandler handler);

        void remove_TradableExchangesResolved(_ICQGCELEvents_TradableExchangesResolvedEventHandler handler);

        void add_TradingSystemAddNotification(_ICQGCELEvents_TradingSystemAddNotificationEventHandler handler);

        void remove_TradingSystemAddNotification(_ICQGCELEvents_TradingSystemAddNotificationEventHandler handler);

        void add_TradingSystemDefinitionsResolved(_ICQGCELEvents_TradingSystemDefinitionsResolvedEventHandler handler);

        void remove_TradingSystemDefinitionsResolved(_ICQGCELEvents_TradingSystemDefinitionsResolvedEventHandler handler);

        void add_TradingSystemInsertNotification(_ICQGCELEvents_TradingSystemInsertNotificationEventHandler handler);

        void remove_TradingSystemInsertNotification(_ICQGCELEvents_TradingSystemInsertNotificationEventHandler handler);

        void add_TradingSystemRemoveNotification(_ICQGCELEvents_TradingSystemRemoveNotificationEventHandler handler);

        void remove_TradingSystemRemoveNotification(_ICQGCELEvents_TradingSystemRemoveNotificationEventHandler handler);

        void add_TradingSystemResolved(_ICQGCELEvents_TradingSystemResolvedEventHandler handler);

        void remove_TradingSystemResolved(_ICQGCELEvents_TradingSystemResolvedEventHandler handler);

        void add_TradingSystemTradeRelationAddNotification(_ICQGCELEvents_TradingSystemTradeRelationAddNotificationEventHandler handler);

        void remove_TradingSystemTradeRelationAddNotification(_ICQGCELEvents_TradingSystemTradeRelationAddNotificationEventHandler handler);

        void add_TradingSystemUpdateNotification(_ICQGCELEvents_TradingSystemUpdateNotificationEventHandler handler);

        void remove_TradingSystemUpdateNotification(_ICQGCELEvents_TradingSystemUpdateNotificationEventHandler handler);

        /// <summary>
        /// The Yields events follow the same shape with a CQGYields object, adding index_ for
        /// Inserted, Removed and Updated.
        /// </summary>
        void add_YieldsAdded(_ICQGCELEvents_YieldsAddedEventHandler handler);

        void remove_YieldsAdded(_ICQGCELEvents_YieldsAddedEventHandler handler);

        void add_YieldsInserted(_ICQGCELEvents_YieldsInsertedEventHandler handler);

        void remove_YieldsInserted(_ICQGCELEvents_YieldsInsertedEventHandler handler);

        void add_YieldsRemoved(_ICQGCELEvents_YieldsRemovedEventHandler handler);

        void remove_YieldsRemoved(_ICQGCELEvents_YieldsRemovedEventHandler handler);

        void add_YieldsResolved(_ICQGCELEvents_YieldsResolvedEventHandler handler);

        void remove_YieldsResolved(_ICQGCELEvents_YieldsResolvedEventHandler handler);

        void add_YieldsUpdated(_ICQGCELEvents_YieldsUpdatedEventHandler handler);

        /// <summary>
        /// A subscribed handler is stored in a sink field, and the delegate holds its target
        /// object. That object therefore stays reachable for as long as the sink does, until the
        /// matching remove_ call detaches it.
        /// </summary>
        void remove_YieldsUpdated(_ICQGCELEvents_YieldsUpdatedEventHandler handler);
    }
}
