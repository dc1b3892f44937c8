/*
 * Declares the callbacks the CEL source invokes on a connected sink, one method per event, none
 * returning a value. Because the interface derives from IUnknown only, calls arrive through the
 * vtable, and declaration order fixes each slot: the 59 methods here fill slots 3 to 61 after
 * QueryInterface, AddRef and Release, so inserting or moving one shifts every later slot.
 * Arguments reach the handler already converted: interface pointers become runtime callable
 * wrappers of the declared type, BSTRs become strings, and enums pass as their integer values.
 * Most request kinds repeat one four-event pattern: Added passes only the object, while Inserted,
 * Removed and Updated also pass an int index_.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The source interface of all events that _ICQGCELEvents_SinkHelper implements. Its Guid is
    /// the one _ICQGCELEvents_EventProvider looks the connection point up by. It holds the events
    /// whose arguments a file gives: the delegates declared beside it, and the events it shares
    /// with _ICQGCELGeneralEvents and _ICQGCELInstrumentEvents. IsReady takes its status by ref, as
    /// the general sink helper does. No file gives the slot order, so the methods stand in
    /// alphabetical order. Left out: the 42 events whose handler delegates no file declares
    /// (AccountChanged, AdvancedStudyDefinitionsResolved, AdvancedStudyResolved,
    /// AlgorithmicOrderPlaced, AlgorithmicOrderRegistrationComplete, AllOrdersCanceled,
    /// AuthenticationStatusChanged, BarsTimestampsResolved, ConditionDefinitionsResolved,
    /// ConditionResolved, ConstantVolumeBarsResolved, CustomSessionsResolved,
    /// CustomStudyDefinitionsResolved, CustomStudyResolved, DataSourceSymbolsResolved,
    /// DataSourcesResolved, ExpressionResolved, HistoricalSessionsResolved,
    /// ManualFillUpdateResolved, ManualFillsResolved, OnQueryProgress, OrderChanged,
    /// PasswordChanged, PointAndFigureBarsResolved, PositionsStatementResolved,
    /// QFormulaDefinitionsResolved, StrategyDefinitionProgress, SubMinuteBarsResolved,
    /// SummariesStatementResolved, TFlowBarsResolved, TicksResolved, TimedBarsResolved,
    /// TradableCommoditiesResolved, TradableExchangesResolved, TradingSystemAddNotification,
    /// TradingSystemDefinitionsResolved, TradingSystemInsertNotification,
    /// TradingSystemRemoveNotification, TradingSystemResolved,
    /// TradingSystemTradeRelationAddNotification, TradingSystemUpdateNotification, YieldsResolved);
    /// the provider names them, but nothing shows their arguments.
    /// </summary>
    [Guid("A17EB2FC-E18C-4922-A7C0-6B4C07902FD7"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface _ICQGCELEvents
    {
        /// <summary>
        /// First method, so it takes vtable slot 3. The incoming pointer is wrapped as
        /// QUAREVIAAdvancedStudy, and since that interface carries the ICQGAdvancedStudy Guid, a
        /// handler can call ICQGAdvancedStudy members on it directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AdvancedStudyAdded([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAAdvancedStudy quarevia_advanced_study);

        /// <summary>
        /// Same study wrapper as AdvancedStudyAdded, plus index_, the position the source reports
        /// for the insertion.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AdvancedStudyInserted([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAAdvancedStudy quarevia_advanced_study, [In] int index_);

        /// <summary>
        /// index_ is passed by value, so the sink sees the source's position but cannot change it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AdvancedStudyRemoved([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAAdvancedStudy quarevia_advanced_study, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void AdvancedStudyUpdated([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAAdvancedStudy quarevia_advanced_study, [In] int index_);

        /// <summary>
        /// Carries no arguments, so a handler learns only that the event fired.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CELStarted();

        /// <summary>
        /// The BSTR commodity code arrives as a managed string, pType as an eInstrumentType value,
        /// and the instruments as a wrapper whose cast to ICQGCommodityInstruments is a
        /// QueryInterface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CommodityInstrumentsResolved([In, MarshalAs(UnmanagedType.BStr)] string bstrCommodityCode, [In] eInstrumentType pType, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIACommodityInstruments pCommodityInstruments);

        /// <summary>
        /// Opens the condition group of four, laid out like the advanced study group: only the
        /// Added form lacks an index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConditionAdded([In, MarshalAs(UnmanagedType.Interface)] QUAREVIACondition quarevia_condition);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConditionInserted([In, MarshalAs(UnmanagedType.Interface)] QUAREVIACondition quarevia_condition, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConditionRemoved([In, MarshalAs(UnmanagedType.Interface)] QUAREVIACondition quarevia_condition, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConditionUpdated([In, MarshalAs(UnmanagedType.Interface)] QUAREVIACondition quarevia_condition, [In] int index_);

        /// <summary>
        /// Opens the constant volume bars group; the wrapper type has no CoClass, so a handler can
        /// use it but cannot create one with new.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConstantVolumeBarsAdded([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAConstantVolumeBars quarevia_constant_volume_bars);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConstantVolumeBarsInserted([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAConstantVolumeBars quarevia_constant_volume_bars, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConstantVolumeBarsRemoved([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAConstantVolumeBars quarevia_constant_volume_bars, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConstantVolumeBarsUpdated([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAConstantVolumeBars quarevia_constant_volume_bars, [In] int index_);

        /// <summary>
        /// The one argument is the rates wrapper, typed so a cast to ICQGCurrencyRates is a
        /// QueryInterface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CurrencyRatesChanged([In, MarshalAs(UnmanagedType.Interface)] QUAREVIACurrencyRates quarevia_currency_rates);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void CustomStudyAdded([In, MarshalAs(UnmanagedType.Interface)] QUAREVIACustomStudy quarevia_custom_study);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void CustomStudyInserted([In, MarshalAs(UnmanagedType.Interface)] QUAREVIACustomStudy quarevia_custom_study, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void CustomStudyRemoved([In, MarshalAs(UnmanagedType.Interface)] QUAREVIACustomStudy quarevia_custom_study, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void CustomStudyUpdated([In, MarshalAs(UnmanagedType.Interface)] QUAREVIACustomStudy quarevia_custom_study, [In] int index_);

        /// <summary>
        /// new_status is an eConnectionStatus value; GWConnectionStatusChanged takes the same enum,
        /// but ICConnectionStatusChanged takes eICConnectionStatus.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataConnectionStatusChanged([In] eConnectionStatus new_status);

        /// <summary>
        /// cqg_error is marshaled as IDispatch into a plain object, so a handler has to cast it or
        /// bind late to reach its members; the description arrives as a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DataError([In, MarshalAs(UnmanagedType.IDispatch)] object cqg_error, [In, MarshalAs(UnmanagedType.BStr)] string error_description);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ExpressionAdded([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAExpression quarevia_expression);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ExpressionInserted([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAExpression quarevia_expression, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ExpressionRemoved([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAExpression quarevia_expression, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ExpressionUpdated([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAExpression quarevia_expression, [In] int index_);

        /// <summary>
        /// Takes the same eConnectionStatus type as DataConnectionStatusChanged, so one handler
        /// method can serve both if it does not need to tell them apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GWConnectionStatusChanged([In] eConnectionStatus new_status);

        /// <summary>
        /// Passes three values by value: an eGWEnvChangeCode, an account id and a phase, all as
        /// integers on the wire.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GWEnvironmentChanged([In] eGWEnvChangeCode event_code, [In] int account_id, [In] int phase_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ICConnectionStatusChanged([In] eICConnectionStatus new_status);

        /// <summary>
        /// The only argument is the symbol text, converted from a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void IncorrectSymbol([In, MarshalAs(UnmanagedType.BStr)] string bstrSymbol);

        /// <summary>
        /// All three arguments are separate interface wrappers; ChangedQuotes and ChangedProperties
        /// arrive as types that declare no members, so a handler can pass them on but call nothing
        /// on them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InstrumentChanged([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAQuotes ChangedQuotes, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrumentProperties ChangedProperties);

        /// <summary>
        /// Both DOM arguments use the CQGDOMQuotes type, so the parameter position is what tells
        /// the changed quotes from the removed ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InstrumentDOMChanged([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument, [In, MarshalAs(UnmanagedType.Interface)] CQGDOMQuotes ChangedDOMQuotes, [In, MarshalAs(UnmanagedType.Interface)] CQGDOMQuotes RemovedDOMQuotes);

        /// <summary>
        /// Pairs the requested symbol string with the instrument wrapper the source returns for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InstrumentSubscribed([In, MarshalAs(UnmanagedType.BStr)] string bstrSymbol, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrument Instrument);

        /// <summary>
        /// The change kind arrives as an eChangeType value before the group and its string
        /// collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InstrumentsGroupChanged([In] eChangeType pChangeType, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrumentsGroup pInstrumentsGroup, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAStringCollection pChangedInstruments);

        /// <summary>
        /// Pairs the group with a QUAREVIAError wrapper; neither type declares members, so a
        /// handler can only hold or forward them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InstrumentsGroupResolved([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAInstrumentsGroup pInstrumentsGroup, [In, MarshalAs(UnmanagedType.Interface)] QUAREVIAError pError);

        /// <summary>
        /// Declared with ref, so the value a sink writes to ready_status before returning goes back
        /// to the source, unlike every other parameter here, which is [In].
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsReady(ref eReadyStatus ready_status);

        /// <summary>
        /// A System.DateTime parameter with no MarshalAs is carried as an OLE Automation DATE, a
        /// double day count, and converted on arrival.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LineTimeChanged([In] System.DateTime new_line_time);

        /// <summary>
        /// Passes the fill wrapper with an eManualFillUpdateType value naming the kind of change.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ManualFillChanged([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAManualFill quarevia_manual_fill, [In] eManualFillUpdateType modify_type);

        /// <summary>
        /// Carries no arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnIdle();

        /// <summary>
        /// Opens the point-and-figure group, whose wrapper declares no members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PointAndFigureBarsAdded([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void PointAndFigureBarsInserted([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void PointAndFigureBarsRemoved([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void PointAndFigureBarsUpdated([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars, [In] int index_);

        /// <summary>
        /// Opens the sub-minute bars group, whose wrapper declares no members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SubMinuteBarsAdded([In, MarshalAs(UnmanagedType.Interface)] QUAREVIASubMinuteBars quarevia_submintue_bars);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SubMinuteBarsInserted([In, MarshalAs(UnmanagedType.Interface)] QUAREVIASubMinuteBars quarevia_subminute_bars, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SubMinuteBarsRemoved([In, MarshalAs(UnmanagedType.Interface)] QUAREVIASubMinuteBars quarevia_subminute_bars, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SubMinuteBarsUpdated([In, MarshalAs(UnmanagedType.Interface)] CQGSubMinuteBars cqg_subminute_bars, [In] int index_);

        /// <summary>
        /// The TFlow and later groups take CQG-prefixed wrapper types, such as CQGTFlowBars here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TFlowBarsAdded([In, MarshalAs(UnmanagedType.Interface)] CQGTFlowBars cqg_tflow_bars);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void TFlowBarsInserted([In, MarshalAs(UnmanagedType.Interface)] CQGTFlowBars cqg_tflow_bars, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void TFlowBarsRemoved([In, MarshalAs(UnmanagedType.Interface)] CQGTFlowBars cqg_tflow_bars, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void TFlowBarsUpdated([In, MarshalAs(UnmanagedType.Interface)] CQGTFlowBars cqg_tflow_bars, [In] int index_);

        /// <summary>
        /// Passes added_ticks_count with the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TicksAdded([In, MarshalAs(UnmanagedType.Interface)] CQGTicks cqg_ticks, [In] int added_ticks_count);

        /// <summary>
        /// Opens the timed bars group, with the same Added, Inserted, Removed and Updated layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimedBarsAdded([In, MarshalAs(UnmanagedType.Interface)] CQGTimedBars cqg_timed_bars);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimedBarsInserted([In, MarshalAs(UnmanagedType.Interface)] CQGTimedBars cqg_timed_bars, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimedBarsRemoved([In, MarshalAs(UnmanagedType.Interface)] CQGTimedBars cqg_timed_bars, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimedBarsUpdated([In, MarshalAs(UnmanagedType.Interface)] CQGTimedBars cqg_timed_bars, [In] int index_);

        /// <summary>
        /// Opens the yields group, the last in declaration order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void YieldsAdded([In, MarshalAs(UnmanagedType.Interface)] CQGYields cqg_yields);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void YieldsInserted([In, MarshalAs(UnmanagedType.Interface)] CQGYields cqg_yields, [In] int index_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void YieldsRemoved([In, MarshalAs(UnmanagedType.Interface)] CQGYields cqg_yields, [In] int index_);

        /// <summary>
        /// Last method, so it takes vtable slot 61; adding an event after it takes slot 62 and
        /// leaves every earlier slot unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void YieldsUpdated([In, MarshalAs(UnmanagedType.Interface)] CQGYields cqg_yields, [In] int index_);
    }
}
