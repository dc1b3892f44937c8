/*
 * Receives _ICQGCELEvents callbacks from the COM object and passes each one on to a managed
 * handler. It holds public delegate fields. Each callback method reads its matching field, returns
 * when the field is null, and otherwise calls the handler with the COM arguments unchanged and in
 * the same order. The fields and m_dwCookie are public so the provider can fill them in after it
 * creates a sink through the internal constructor. ClassInterfaceType.None gives the class no
 * class interface of its own, so COM reaches it only through the interfaces it implements.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// COM sink for _ICQGCELEvents. _ICQGCELEvents_EventProvider gives each handler its own sink,
    /// advised on the connection point, and sets only that handler's delegate field; every other
    /// callback finds its field null and returns without doing anything.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _ICQGCELEvents_SinkHelper : _ICQGCELEvents
    {
        /// <summary>
        /// Cookie that IConnectionPoint.Advise returned for this sink. Unadvise needs exactly this
        /// value.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// One field per event of the provider. Only the one for the handler this sink was advised
        /// for is set.
        /// </summary>
        public _ICQGCELEvents_AccountChangedEventHandler m_AccountChangedDelegate;
        /// <summary>
        /// The fields follow the same order as the add_ and remove_ pairs of _ICQGCELEvents_Event,
        /// and the constructor assigns them in that order too. Adding an event means adding a field
        /// here and a matching null assignment there.
        /// </summary>
        public _ICQGCELEvents_AdvancedStudyAddedEventHandler m_AdvancedStudyAddedDelegate;
        public _ICQGCELEvents_AdvancedStudyDefinitionsResolvedEventHandler m_AdvancedStudyDefinitionsResolvedDelegate;
        public _ICQGCELEvents_AdvancedStudyInsertedEventHandler m_AdvancedStudyInsertedDelegate;
        public _ICQGCELEvents_AdvancedStudyRemovedEventHandler m_AdvancedStudyRemovedDelegate;
        public _ICQGCELEvents_AdvancedStudyResolvedEventHandler m_AdvancedStudyResolvedDelegate;
        public _ICQGCELEvents_AdvancedStudyUpdatedEventHandler m_AdvancedStudyUpdatedDelegate;
        public _ICQGCELEvents_AlgorithmicOrderPlacedEventHandler m_AlgorithmicOrderPlacedDelegate;
        public _ICQGCELEvents_AlgorithmicOrderRegistrationCompleteEventHandler m_AlgorithmicOrderRegistrationCompleteDelegate;
        public _ICQGCELEvents_AllOrdersCanceledEventHandler m_AllOrdersCanceledDelegate;
        public _ICQGCELEvents_AuthenticationStatusChangedEventHandler m_AuthenticationStatusChangedDelegate;
        public _ICQGCELEvents_BarsTimestampsResolvedEventHandler m_BarsTimestampsResolvedDelegate;
        public _ICQGCELEvents_CELStartedEventHandler m_CELStartedDelegate;
        public _ICQGCELEvents_CommodityInstrumentsResolvedEventHandler m_CommodityInstrumentsResolvedDelegate;
        public _ICQGCELEvents_ConditionAddedEventHandler m_ConditionAddedDelegate;
        public _ICQGCELEvents_ConditionDefinitionsResolvedEventHandler m_ConditionDefinitionsResolvedDelegate;
        public _ICQGCELEvents_ConditionInsertedEventHandler m_ConditionInsertedDelegate;
        public _ICQGCELEvents_ConditionRemovedEventHandler m_ConditionRemovedDelegate;
        public _ICQGCELEvents_ConditionResolvedEventHandler m_ConditionResolvedDelegate;
        public _ICQGCELEvents_ConditionUpdatedEventHandler m_ConditionUpdatedDelegate;
        public _ICQGCELEvents_ConstantVolumeBarsAddedEventHandler m_ConstantVolumeBarsAddedDelegate;
        public _ICQGCELEvents_ConstantVolumeBarsInsertedEventHandler m_ConstantVolumeBarsInsertedDelegate;
        public _ICQGCELEvents_ConstantVolumeBarsRemovedEventHandler m_ConstantVolumeBarsRemovedDelegate;
        public _ICQGCELEvents_ConstantVolumeBarsResolvedEventHandler m_ConstantVolumeBarsResolvedDelegate;
        public _ICQGCELEvents_ConstantVolumeBarsUpdatedEventHandler m_ConstantVolumeBarsUpdatedDelegate;
        public _ICQGCELEvents_CurrencyRatesChangedEventHandler m_CurrencyRatesChangedDelegate;
        public _ICQGCELEvents_CustomSessionsResolvedEventHandler m_CustomSessionsResolvedDelegate;
        public _ICQGCELEvents_CustomStudyAddedEventHandler m_CustomStudyAddedDelegate;
        public _ICQGCELEvents_CustomStudyDefinitionsResolvedEventHandler m_CustomStudyDefinitionsResolvedDelegate;
        public _ICQGCELEvents_CustomStudyInsertedEventHandler m_CustomStudyInsertedDelegate;
        public _ICQGCELEvents_CustomStudyRemovedEventHandler m_CustomStudyRemovedDelegate;
        public _ICQGCELEvents_CustomStudyResolvedEventHandler m_CustomStudyResolvedDelegate;
        public _ICQGCELEvents_CustomStudyUpdatedEventHandler m_CustomStudyUpdatedDelegate;
        public _ICQGCELEvents_DataConnectionStatusChangedEventHandler m_DataConnectionStatusChangedDelegate;
        /// <summary>
        /// The DataError field's delegate takes the error as object, so nothing on this side fixes
        /// which COM interface the error carries. The sink just hands the reference on.
        /// </summary>
        public _ICQGCELEvents_DataErrorEventHandler m_DataErrorDelegate;
        public _ICQGCELEvents_DataSourceSymbolsResolvedEventHandler m_DataSourceSymbolsResolvedDelegate;
        public _ICQGCELEvents_DataSourcesResolvedEventHandler m_DataSourcesResolvedDelegate;
        public _ICQGCELEvents_ExpressionAddedEventHandler m_ExpressionAddedDelegate;
        public _ICQGCELEvents_ExpressionInsertedEventHandler m_ExpressionInsertedDelegate;
        public _ICQGCELEvents_ExpressionRemovedEventHandler m_ExpressionRemovedDelegate;
        public _ICQGCELEvents_ExpressionResolvedEventHandler m_ExpressionResolvedDelegate;
        public _ICQGCELEvents_ExpressionUpdatedEventHandler m_ExpressionUpdatedDelegate;
        public _ICQGCELEvents_GWConnectionStatusChangedEventHandler m_GWConnectionStatusChangedDelegate;
        public _ICQGCELEvents_GWEnvironmentChangedEventHandler m_GWEnvironmentChangedDelegate;
        public _ICQGCELEvents_HistoricalSessionsResolvedEventHandler m_HistoricalSessionsResolvedDelegate;
        public _ICQGCELEvents_ICConnectionStatusChangedEventHandler m_ICConnectionStatusChangedDelegate;
        public _ICQGCELEvents_IncorrectSymbolEventHandler m_IncorrectSymbolDelegate;
        public _ICQGCELEvents_InstrumentChangedEventHandler m_InstrumentChangedDelegate;
        public _ICQGCELEvents_InstrumentDOMChangedEventHandler m_InstrumentDOMChangedDelegate;
        public _ICQGCELEvents_InstrumentSubscribedEventHandler m_InstrumentSubscribedDelegate;
        public _ICQGCELEvents_InstrumentsGroupChangedEventHandler m_InstrumentsGroupChangedDelegate;
        public _ICQGCELEvents_InstrumentsGroupResolvedEventHandler m_InstrumentsGroupResolvedDelegate;
        /// <summary>
        /// This field's delegate has an out parameter. The IsReady callback relies on that to write
        /// a status back through the COM caller's by-ref argument.
        /// </summary>
        public _ICQGCELEvents_IsReadyEventHandler m_IsReadyDelegate;
        public _ICQGCELEvents_LineTimeChangedEventHandler m_LineTimeChangedDelegate;
        public _ICQGCELEvents_ManualFillChangedEventHandler m_ManualFillChangedDelegate;
        public _ICQGCELEvents_ManualFillUpdateResolvedEventHandler m_ManualFillUpdateResolvedDelegate;
        public _ICQGCELEvents_ManualFillsResolvedEventHandler m_ManualFillsResolvedDelegate;
        public _ICQGCELEvents_OnIdleEventHandler m_OnIdleDelegate;
        public _ICQGCELEvents_OnQueryProgressEventHandler m_OnQueryProgressDelegate;
        public _ICQGCELEvents_OrderChangedEventHandler m_OrderChangedDelegate;
        public _ICQGCELEvents_PasswordChangedEventHandler m_PasswordChangedDelegate;
        public _ICQGCELEvents_PointAndFigureBarsAddedEventHandler m_PointAndFigureBarsAddedDelegate;
        public _ICQGCELEvents_PointAndFigureBarsInsertedEventHandler m_PointAndFigureBarsInsertedDelegate;
        public _ICQGCELEvents_PointAndFigureBarsRemovedEventHandler m_PointAndFigureBarsRemovedDelegate;
        public _ICQGCELEvents_PointAndFigureBarsResolvedEventHandler m_PointAndFigureBarsResolvedDelegate;
        public _ICQGCELEvents_PointAndFigureBarsUpdatedEventHandler m_PointAndFigureBarsUpdatedDelegate;
        public _ICQGCELEvents_PositionsStatementResolvedEventHandler m_PositionsStatementResolvedDelegate;
        public _ICQGCELEvents_QFormulaDefinitionsResolvedEventHandler m_QFormulaDefinitionsResolvedDelegate;
        public _ICQGCELEvents_StrategyDefinitionProgressEventHandler m_StrategyDefinitionProgressDelegate;
        public _ICQGCELEvents_SubMinuteBarsAddedEventHandler m_SubMinuteBarsAddedDelegate;
        public _ICQGCELEvents_SubMinuteBarsInsertedEventHandler m_SubMinuteBarsInsertedDelegate;
        public _ICQGCELEvents_SubMinuteBarsRemovedEventHandler m_SubMinuteBarsRemovedDelegate;
        public _ICQGCELEvents_SubMinuteBarsResolvedEventHandler m_SubMinuteBarsResolvedDelegate;
        /// <summary>
        /// m_SubMinuteBarsUpdatedDelegate serves the callback that receives CQGSubMinuteBars rather
        /// than the QUAREVIASubMinuteBars its sibling callbacks take.
        /// </summary>
        public _ICQGCELEvents_SubMinuteBarsUpdatedEventHandler m_SubMinuteBarsUpdatedDelegate;
        public _ICQGCELEvents_SummariesStatementResolvedEventHandler m_SummariesStatementResolvedDelegate;
        public _ICQGCELEvents_TFlowBarsAddedEventHandler m_TFlowBarsAddedDelegate;
        public _ICQGCELEvents_TFlowBarsInsertedEventHandler m_TFlowBarsInsertedDelegate;
        public _ICQGCELEvents_TFlowBarsRemovedEventHandler m_TFlowBarsRemovedDelegate;
        public _ICQGCELEvents_TFlowBarsResolvedEventHandler m_TFlowBarsResolvedDelegate;
        public _ICQGCELEvents_TFlowBarsUpdatedEventHandler m_TFlowBarsUpdatedDelegate;
        /// <summary>
        /// The TicksAdded field's delegate takes the ticks object and a count, matching the
        /// callback's two parameters.
        /// </summary>
        public _ICQGCELEvents_TicksAddedEventHandler m_TicksAddedDelegate;
        public _ICQGCELEvents_TicksResolvedEventHandler m_TicksResolvedDelegate;
        public _ICQGCELEvents_TimedBarsAddedEventHandler m_TimedBarsAddedDelegate;
        public _ICQGCELEvents_TimedBarsInsertedEventHandler m_TimedBarsInsertedDelegate;
        public _ICQGCELEvents_TimedBarsRemovedEventHandler m_TimedBarsRemovedDelegate;
        public _ICQGCELEvents_TimedBarsResolvedEventHandler m_TimedBarsResolvedDelegate;
        public _ICQGCELEvents_TimedBarsUpdatedEventHandler m_TimedBarsUpdatedDelegate;
        public _ICQGCELEvents_TradableCommoditiesResolvedEventHandler m_TradableCommoditiesResolvedDelegate;
        public _ICQGCELEvents_TradableExchangesResolvedEventHandler m_TradableExchangesResolvedDelegate;
        public _ICQGCELEvents_TradingSystemAddNotificationEventHandler m_TradingSystemAddNotificationDelegate;
        public _ICQGCELEvents_TradingSystemDefinitionsResolvedEventHandler m_TradingSystemDefinitionsResolvedDelegate;
        public _ICQGCELEvents_TradingSystemInsertNotificationEventHandler m_TradingSystemInsertNotificationDelegate;
        public _ICQGCELEvents_TradingSystemRemoveNotificationEventHandler m_TradingSystemRemoveNotificationDelegate;
        public _ICQGCELEvents_TradingSystemResolvedEventHandler m_TradingSystemResolvedDelegate;
        public _ICQGCELEvents_TradingSystemTradeRelationAddNotificationEventHandler m_TradingSystemTradeRelationAddNotificationDelegate;
        public _ICQGCELEvents_TradingSystemUpdateNotificationEventHandler m_TradingSystemUpdateNotificationDelegate;
        public _ICQGCELEvents_YieldsAddedEventHandler m_YieldsAddedDelegate;
        public _ICQGCELEvents_YieldsInsertedEventHandler m_YieldsInsertedDelegate;
        public _ICQGCELEvents_YieldsRemovedEventHandler m_YieldsRemovedDelegate;
        public _ICQGCELEvents_YieldsResolvedEventHandler m_YieldsResolvedDelegate;
        public _ICQGCELEvents_YieldsUpdatedEventHandler m_YieldsUpdatedDelegate;

        /// <summary>
        /// Each callback reads its field once into a local, so the check and the call use the same
        /// delegate even if another thread clears the field in between. IsReady hands its by-ref
        /// status to the handler as out, as the general sink helper does.
        /// </summary>
        public void AdvancedStudyAdded(QUAREVIAAdvancedStudy quarevia_advanced_study)
        {
            _ICQGCELEvents_AdvancedStudyAddedEventHandler advancedStudyAddedDelegate = this.m_AdvancedStudyAddedDelegate;
            // A null field is the common case, since a sink carries a single handler. The method
            // then returns normally, which the interop layer reports to COM as success, so an
            // event with no handler costs one field read and a comparison.
            if (advancedStudyAddedDelegate != null)
            {
                // Exceptions the handler throws are not caught here. They leave the callback, and
                // the interop layer turns them into a failure HRESULT for the COM caller instead
                // of letting them cross into native code.
                advancedStudyAddedDelegate(quarevia_advanced_study);
            }
        }

        /// <summary>
        /// index_ reaches the handler as received, with no range check here. A handler that uses it
        /// to index into the study's data sees whatever int the COM side sent.
        /// </summary>
        public void AdvancedStudyInserted(QUAREVIAAdvancedStudy quarevia_advanced_study, int index_)
        {
            _ICQGCELEvents_AdvancedStudyInsertedEventHandler advancedStudyInsertedDelegate = this.m_AdvancedStudyInsertedDelegate;
            if (advancedStudyInsertedDelegate != null)
            {
                advancedStudyInsertedDelegate(quarevia_advanced_study, index_);
            }
        }

        /// <summary>
        /// Removed, like Inserted, forwards the study object and index_ in the order the handler
        /// delegate declares them.
        /// </summary>
        public void AdvancedStudyRemoved(QUAREVIAAdvancedStudy quarevia_advanced_study, int index_)
        {
            _ICQGCELEvents_AdvancedStudyRemovedEventHandler advancedStudyRemovedDelegate = this.m_AdvancedStudyRemovedDelegate;
            if (advancedStudyRemovedDelegate != null)
            {
                advancedStudyRemovedDelegate(quarevia_advanced_study, index_);
            }
        }

        /// <summary>
        /// Updated follows the same two-argument pattern. Only the delegate field it reads differs
        /// from the Inserted and Removed callbacks above.
        /// </summary>
        public void AdvancedStudyUpdated(QUAREVIAAdvancedStudy quarevia_advanced_study, int index_)
        {
            _ICQGCELEvents_AdvancedStudyUpdatedEventHandler advancedStudyUpdatedDelegate = this.m_AdvancedStudyUpdatedDelegate;
            if (advancedStudyUpdatedDelegate != null)
            {
                advancedStudyUpdatedDelegate(quarevia_advanced_study, index_);
            }
        }

        /// <summary>
        /// With no arguments to forward, the null check alone decides whether anything runs. A
        /// handler here learns only that the COM object raised CELStarted.
        /// </summary>
        public void CELStarted()
        {
            _ICQGCELEvents_CELStartedEventHandler cELStartedDelegate = this.m_CELStartedDelegate;
            if (cELStartedDelegate != null)
            {
                cELStartedDelegate();
            }
        }

        /// <summary>
        /// By the time this runs, the interop layer has already turned the BSTR into a string and
        /// the interface pointer into QUAREVIACommodityInstruments. The method passes the three
        /// values on in the order bstrCommodityCode, pType, pCommodityInstruments.
        /// </summary>
        public void CommodityInstrumentsResolved(string bstrCommodityCode, eInstrumentType pType, QUAREVIACommodityInstruments pCommodityInstruments)
        {
            _ICQGCELEvents_CommodityInstrumentsResolvedEventHandler commodityInstrumentsResolvedDelegate = this.m_CommodityInstrumentsResolvedDelegate;
            if (commodityInstrumentsResolvedDelegate != null)
            {
                commodityInstrumentsResolvedDelegate(bstrCommodityCode, pType, pCommodityInstruments);
            }
        }

        /// <summary>
        /// ConditionAdded forwards the QUAREVIACondition alone, with no index.
        /// </summary>
        public void ConditionAdded(QUAREVIACondition quarevia_condition)
        {
            _ICQGCELEvents_ConditionAddedEventHandler conditionAddedDelegate = this.m_ConditionAddedDelegate;
            if (conditionAddedDelegate != null)
            {
                conditionAddedDelegate(quarevia_condition);
            }
        }

        /// <summary>
        /// The three index-carrying condition callbacks differ only in the field they read. Each
        /// forwards the condition first and index_ second.
        /// </summary>
        public void ConditionInserted(QUAREVIACondition quarevia_condition, int index_)
        {
            _ICQGCELEvents_ConditionInsertedEventHandler conditionInsertedDelegate = this.m_ConditionInsertedDelegate;
            if (conditionInsertedDelegate != null)
            {
                conditionInsertedDelegate(quarevia_condition, index_);
            }
        }

        /// <summary>
        /// ConditionRemoved reads m_ConditionRemovedDelegate, not the Inserted field, so a handler
        /// subscribed for removals runs only from here.
        /// </summary>
        public void ConditionRemoved(QUAREVIACondition quarevia_condition, int index_)
        {
            _ICQGCELEvents_ConditionRemovedEventHandler conditionRemovedDelegate = this.m_ConditionRemovedDelegate;
            if (conditionRemovedDelegate != null)
            {
                conditionRemovedDelegate(quarevia_condition, index_);
            }
        }

        /// <summary>
        /// ConditionUpdated forwards the same pair as the two callbacks above, and returns normally
        /// when its own field is null.
        /// </summary>
        public void ConditionUpdated(QUAREVIACondition quarevia_condition, int index_)
        {
            _ICQGCELEvents_ConditionUpdatedEventHandler conditionUpdatedDelegate = this.m_ConditionUpdatedDelegate;
            if (conditionUpdatedDelegate != null)
            {
                conditionUpdatedDelegate(quarevia_condition, index_);
            }
        }

        /// <summary>
        /// The constant volume bar callbacks mirror the condition ones, with a
        /// QUAREVIAConstantVolumeBars object in place of the condition.
        /// </summary>
        public void ConstantVolumeBarsAdded(QUAREVIAConstantVolumeBars quarevia_constant_volume_bars)
        {
            _ICQGCELEvents_ConstantVolumeBarsAddedEventHandler constantVolumeBarsAddedDelegate = this.m_ConstantVolumeBarsAddedDelegate;
            if (constantVolumeBarsAddedDelegate != null)
            {
                constantVolumeBarsAddedDelegate(quarevia_constant_volume_bars);
            }
        }

        /// <summary>
        /// Inserted, Removed and Updated for constant volume bars each pass the bars object first
        /// and index_ second.
        /// </summary>
        public void ConstantVolumeBarsInserted(QUAREVIAConstantVolumeBars quarevia_constant_volume_bars, int index_)
        {
            _ICQGCELEvents_ConstantVolumeBarsInsertedEventHandler constantVolumeBarsInsertedDelegate = this.m_ConstantVolumeBarsInsertedDelegate;
            if (constantVolumeBarsInsertedDelegate != null)
            {
                constantVolumeBarsInsertedDelegate(quarevia_constant_volume_bars, index_);
            }
        }

        /// <summary>
        /// The null check runs before any use of the arguments, so with no handler the bars object
        /// and index are never touched.
        /// </summary>
        public void ConstantVolumeBarsRemoved(QUAREVIAConstantVolumeBars quarevia_constant_volume_bars, int index_)
        {
            _ICQGCELEvents_ConstantVolumeBarsRemovedEventHandler constantVolumeBarsRemovedDelegate = this.m_ConstantVolumeBarsRemovedDelegate;
            if (constantVolumeBarsRemovedDelegate != null)
            {
                constantVolumeBarsRemovedDelegate(quarevia_constant_volume_bars, index_);
            }
        }

        /// <summary>
        /// Updated reads its own field. A handler added for Inserted never runs here, even though
        /// the two delegate signatures have the same parameter list.
        /// </summary>
        public void ConstantVolumeBarsUpdated(QUAREVIAConstantVolumeBars quarevia_constant_volume_bars, int index_)
        {
            _ICQGCELEvents_ConstantVolumeBarsUpdatedEventHandler constantVolumeBarsUpdatedDelegate = this.m_ConstantVolumeBarsUpdatedDelegate;
            if (constantVolumeBarsUpdatedDelegate != null)
            {
                constantVolumeBarsUpdatedDelegate(quarevia_constant_volume_bars, index_);
            }
        }

        /// <summary>
        /// CurrencyRatesChanged forwards its single QUAREVIACurrencyRates reference without reading
        /// anything from it.
        /// </summary>
        public void CurrencyRatesChanged(QUAREVIACurrencyRates quarevia_currency_rates)
        {
            _ICQGCELEvents_CurrencyRatesChangedEventHandler currencyRatesChangedDelegate = this.m_CurrencyRatesChangedDelegate;
            if (currencyRatesChangedDelegate != null)
            {
                currencyRatesChangedDelegate(quarevia_currency_rates);
            }
        }

        /// <summary>
        /// CustomStudyAdded forwards the QUAREVIACustomStudy alone, matching the Added callbacks of
        /// the other families.
        /// </summary>
        public void CustomStudyAdded(QUAREVIACustomStudy quarevia_custom_study)
        {
            _ICQGCELEvents_CustomStudyAddedEventHandler customStudyAddedDelegate = this.m_CustomStudyAddedDelegate;
            if (customStudyAddedDelegate != null)
            {
                customStudyAddedDelegate(quarevia_custom_study);
            }
        }

        /// <summary>
        /// CustomStudyInserted passes the same study object as CustomStudyAdded, plus index_ as a
        /// second argument.
        /// </summary>
        public void CustomStudyInserted(QUAREVIACustomStudy quarevia_custom_study, int index_)
        {
            _ICQGCELEvents_CustomStudyInsertedEventHandler customStudyInsertedDelegate = this.m_CustomStudyInsertedDelegate;
            if (customStudyInsertedDelegate != null)
            {
                customStudyInsertedDelegate(quarevia_custom_study, index_);
            }
        }

        /// <summary>
        /// CustomStudyRemoved forwards the study object and its index_ as received.
        /// </summary>
        public void CustomStudyRemoved(QUAREVIACustomStudy quarevia_custom_study, int index_)
        {
            _ICQGCELEvents_CustomStudyRemovedEventHandler customStudyRemovedDelegate = this.m_CustomStudyRemovedDelegate;
            if (customStudyRemovedDelegate != null)
            {
                customStudyRemovedDelegate(quarevia_custom_study, index_);
            }
        }

        /// <summary>
        /// CustomStudyUpdated mirrors the two callbacks above and differs only in the field it
        /// reads.
        /// </summary>
        public void CustomStudyUpdated(QUAREVIACustomStudy quarevia_custom_study, int index_)
        {
            _ICQGCELEvents_CustomStudyUpdatedEventHandler customStudyUpdatedDelegate = this.m_CustomStudyUpdatedDelegate;
            if (customStudyUpdatedDelegate != null)
            {
                customStudyUpdatedDelegate(quarevia_custom_study, index_);
            }
        }

        /// <summary>
        /// DataConnectionStatusChanged and GWConnectionStatusChanged both take eConnectionStatus,
        /// while ICConnectionStatusChanged takes eICConnectionStatus. Each enum value is passed on
        /// as received.
        /// </summary>
        public void DataConnectionStatusChanged(eConnectionStatus new_status)
        {
            _ICQGCELEvents_DataConnectionStatusChangedEventHandler dataConnectionStatusChangedDelegate = this.m_DataConnectionStatusChangedDelegate;
            if (dataConnectionStatusChangedDelegate != null)
            {
                dataConnectionStatusChangedDelegate(new_status);
            }
        }

        /// <summary>
        /// cqg_error stays typed as object, and the sink neither casts nor inspects it. Whatever
        /// the COM side passed, including null, reaches the handler together with
        /// error_description.
        /// </summary>
        public void DataError(object cqg_error, string error_description)
        {
            _ICQGCELEvents_DataErrorEventHandler dataErrorDelegate = this.m_DataErrorDelegate;
            if (dataErrorDelegate != null)
            {
                dataErrorDelegate(cqg_error, error_description);
            }
        }

        /// <summary>
        /// ExpressionAdded forwards the QUAREVIAExpression alone, with no index.
        /// </summary>
        public void ExpressionAdded(QUAREVIAExpression quarevia_expression)
        {
            _ICQGCELEvents_ExpressionAddedEventHandler expressionAddedDelegate = this.m_ExpressionAddedDelegate;
            if (expressionAddedDelegate != null)
            {
                expressionAddedDelegate(quarevia_expression);
            }
        }

        /// <summary>
        /// The expression callbacks that carry index_ forward it second, after the
        /// QUAREVIAExpression.
        /// </summary>
        public void ExpressionInserted(QUAREVIAExpression quarevia_expression, int index_)
        {
            _ICQGCELEvents_ExpressionInsertedEventHandler expressionInsertedDelegate = this.m_ExpressionInsertedDelegate;
            if (expressionInsertedDelegate != null)
            {
                expressionInsertedDelegate(quarevia_expression, index_);
            }
        }

        /// <summary>
        /// ExpressionRemoved passes the same object type as ExpressionAdded, plus the index_ int.
        /// </summary>
        public void ExpressionRemoved(QUAREVIAExpression quarevia_expression, int index_)
        {
            _ICQGCELEvents_ExpressionRemovedEventHandler expressionRemovedDelegate = this.m_ExpressionRemovedDelegate;
            if (expressionRemovedDelegate != null)
            {
                expressionRemovedDelegate(quarevia_expression, index_);
            }
        }

        /// <summary>
        /// ExpressionUpdated completes the expression callbacks and, like the others, returns
        /// normally when its field is null.
        /// </summary>
        public void ExpressionUpdated(QUAREVIAExpression quarevia_expression, int index_)
        {
            _ICQGCELEvents_ExpressionUpdatedEventHandler expressionUpdatedDelegate = this.m_ExpressionUpdatedDelegate;
            if (expressionUpdatedDelegate != null)
            {
                expressionUpdatedDelegate(quarevia_expression, index_);
            }
        }

        /// <summary>
        /// GWConnectionStatusChanged forwards new_status in the same way as
        /// DataConnectionStatusChanged, but through its own field and delegate type.
        /// </summary>
        public void GWConnectionStatusChanged(eConnectionStatus new_status)
        {
            _ICQGCELEvents_GWConnectionStatusChangedEventHandler gWConnectionStatusChangedDelegate = this.m_GWConnectionStatusChangedDelegate;
            if (gWConnectionStatusChangedDelegate != null)
            {
                gWConnectionStatusChangedDelegate(new_status);
            }
        }

        /// <summary>
        /// event_code, account_id and phase_ are forwarded in declaration order. account_id and
        /// phase_ are both int, so the order here must stay in step with the delegate's parameter
        /// order.
        /// </summary>
        public void GWEnvironmentChanged(eGWEnvChangeCode event_code, int account_id, int phase_)
        {
            _ICQGCELEvents_GWEnvironmentChangedEventHandler gWEnvironmentChangedDelegate = this.m_GWEnvironmentChangedDelegate;
            if (gWEnvironmentChangedDelegate != null)
            {
                gWEnvironmentChangedDelegate(event_code, account_id, phase_);
            }
        }

        /// <summary>
        /// ICConnectionStatusChanged forwards an eICConnectionStatus value, a different enum from
        /// the one the two status callbacks above use.
        /// </summary>
        public void ICConnectionStatusChanged(eICConnectionStatus new_status)
        {
            _ICQGCELEvents_ICConnectionStatusChangedEventHandler iCConnectionStatusChangedDelegate = this.m_ICConnectionStatusChangedDelegate;
            if (iCConnectionStatusChangedDelegate != null)
            {
                iCConnectionStatusChangedDelegate(new_status);
            }
        }

        /// <summary>
        /// IncorrectSymbol forwards the symbol string as received, whether null or not.
        /// </summary>
        public void IncorrectSymbol(string bstrSymbol)
        {
            _ICQGCELEvents_IncorrectSymbolEventHandler incorrectSymbolDelegate = this.m_IncorrectSymbolDelegate;
            if (incorrectSymbolDelegate != null)
            {
                incorrectSymbolDelegate(bstrSymbol);
            }
        }

        /// <summary>
        /// All three arguments are COM objects, passed on as the references the interop layer
        /// produced, in the order instrument, quotes, properties.
        /// </summary>
        public void InstrumentChanged(QUAREVIAInstrument Instrument, QUAREVIAQuotes ChangedQuotes, QUAREVIAInstrumentProperties ChangedProperties)
        {
            _ICQGCELEvents_InstrumentChangedEventHandler instrumentChangedDelegate = this.m_InstrumentChangedDelegate;
            if (instrumentChangedDelegate != null)
            {
                instrumentChangedDelegate(Instrument, ChangedQuotes, ChangedProperties);
            }
        }

        /// <summary>
        /// ChangedDOMQuotes and RemovedDOMQuotes share one type, so only their position tells them
        /// apart. The call keeps the changed set first and the removed set second.
        /// </summary>
        public void InstrumentDOMChanged(QUAREVIAInstrument Instrument, CQGDOMQuotes ChangedDOMQuotes, CQGDOMQuotes RemovedDOMQuotes)
        {
            _ICQGCELEvents_InstrumentDOMChangedEventHandler instrumentDOMChangedDelegate = this.m_InstrumentDOMChangedDelegate;
            if (instrumentDOMChangedDelegate != null)
            {
                instrumentDOMChangedDelegate(Instrument, ChangedDOMQuotes, RemovedDOMQuotes);
            }
        }

        /// <summary>
        /// The symbol goes first and the instrument second, matching the InstrumentSubscribed
        /// delegate.
        /// </summary>
        public void InstrumentSubscribed(string bstrSymbol, QUAREVIAInstrument Instrument)
        {
            _ICQGCELEvents_InstrumentSubscribedEventHandler instrumentSubscribedDelegate = this.m_InstrumentSubscribedDelegate;
            if (instrumentSubscribedDelegate != null)
            {
                instrumentSubscribedDelegate(bstrSymbol, Instrument);
            }
        }

        /// <summary>
        /// The change kind, the group and the collection of changed instruments go to the handler
        /// in that order.
        /// </summary>
        public void InstrumentsGroupChanged(eChangeType pChangeType, QUAREVIAInstrumentsGroup pInstrumentsGroup, QUAREVIAStringCollection pChangedInstruments)
        {
            _ICQGCELEvents_InstrumentsGroupChangedEventHandler instrumentsGroupChangedDelegate = this.m_InstrumentsGroupChangedDelegate;
            if (instrumentsGroupChangedDelegate != null)
            {
                instrumentsGroupChangedDelegate(pChangeType, pInstrumentsGroup, pChangedInstruments);
            }
        }

        /// <summary>
        /// Group and error arrive together and are forwarded together. The sink does not check
        /// either one for null.
        /// </summary>
        public void InstrumentsGroupResolved(QUAREVIAInstrumentsGroup pInstrumentsGroup, QUAREVIAError pError)
        {
            _ICQGCELEvents_InstrumentsGroupResolvedEventHandler instrumentsGroupResolvedDelegate = this.m_InstrumentsGroupResolvedDelegate;
            if (instrumentsGroupResolvedDelegate != null)
            {
                instrumentsGroupResolvedDelegate(pInstrumentsGroup, pError);
            }
        }

        /// <summary>
        /// When no handler is set, ready_status keeps whatever value the COM caller passed in. When
        /// one is set, C# lets the handler see the argument only as out, so the incoming value is
        /// hidden from it and whatever it assigns is written through the ref straight back to the
        /// caller. For example, if COM passes one eReadyStatus and the handler assigns another, COM
        /// reads the handler's value after the call.
        /// </summary>
        public void IsReady(ref eReadyStatus ready_status)
        {
            _ICQGCELEvents_IsReadyEventHandler isReadyDelegate = this.m_IsReadyDelegate;
            if (isReadyDelegate != null)
            {
                // A ref variable may be passed as out because both pass the caller's storage. A
                // handler that returns normally must have assigned it, so after this line
                // completes without an exception, ready_status holds the handler's value.
                isReadyDelegate(out ready_status);
            }
        }

        /// <summary>
        /// DateTime is a value type, so the handler gets its own copy of new_line_time and cannot
        /// change the sink's argument.
        /// </summary>
        public void LineTimeChanged(System.DateTime new_line_time)
        {
            _ICQGCELEvents_LineTimeChangedEventHandler lineTimeChangedDelegate = this.m_LineTimeChangedDelegate;
            if (lineTimeChangedDelegate != null)
            {
                lineTimeChangedDelegate(new_line_time);
            }
        }

        /// <summary>
        /// The fill object and modify_type are forwarded in that order.
        /// </summary>
        public void ManualFillChanged(QUAREVIAManualFill quarevia_manual_fill, eManualFillUpdateType modify_type)
        {
            _ICQGCELEvents_ManualFillChangedEventHandler manualFillChangedDelegate = this.m_ManualFillChangedDelegate;
            if (manualFillChangedDelegate != null)
            {
                manualFillChangedDelegate(quarevia_manual_fill, modify_type);
            }
        }

        /// <summary>
        /// OnIdle, like CELStarted, forwards nothing but the fact of the call.
        /// </summary>
        public void OnIdle()
        {
            _ICQGCELEvents_OnIdleEventHandler onIdleDelegate = this.m_OnIdleDelegate;
            if (onIdleDelegate != null)
            {
                onIdleDelegate();
            }
        }

        /// <summary>
        /// The point-and-figure callbacks mirror the other bar families, with a
        /// QUAREVIAPointAndFigureBars object.
        /// </summary>
        public void PointAndFigureBarsAdded(QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars)
        {
            _ICQGCELEvents_PointAndFigureBarsAddedEventHandler pointAndFigureBarsAddedDelegate = this.m_PointAndFigureBarsAddedDelegate;
            if (pointAndFigureBarsAddedDelegate != null)
            {
                pointAndFigureBarsAddedDelegate(quarevia_point_and_figure_bars);
            }
        }

        /// <summary>
        /// PointAndFigureBarsInserted forwards the bars object first and index_ second, with no
        /// range check.
        /// </summary>
        public void PointAndFigureBarsInserted(QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars, int index_)
        {
            _ICQGCELEvents_PointAndFigureBarsInsertedEventHandler pointAndFigureBarsInsertedDelegate = this.m_PointAndFigureBarsInsertedDelegate;
            if (pointAndFigureBarsInsertedDelegate != null)
            {
                pointAndFigureBarsInsertedDelegate(quarevia_point_and_figure_bars, index_);
            }
        }

        /// <summary>
        /// PointAndFigureBarsRemoved passes the same pair through its own field, so only a handler
        /// subscribed for removals runs.
        /// </summary>
        public void PointAndFigureBarsRemoved(QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars, int index_)
        {
            _ICQGCELEvents_PointAndFigureBarsRemovedEventHandler pointAndFigureBarsRemovedDelegate = this.m_PointAndFigureBarsRemovedDelegate;
            if (pointAndFigureBarsRemovedDelegate != null)
            {
                pointAndFigureBarsRemovedDelegate(quarevia_point_and_figure_bars, index_);
            }
        }

        /// <summary>
        /// PointAndFigureBarsUpdated finishes the point-and-figure callbacks with the same null
        /// check and two-argument call.
        /// </summary>
        public void PointAndFigureBarsUpdated(QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars, int index_)
        {
            _ICQGCELEvents_PointAndFigureBarsUpdatedEventHandler pointAndFigureBarsUpdatedDelegate = this.m_PointAndFigureBarsUpdatedDelegate;
            if (pointAndFigureBarsUpdatedDelegate != null)
            {
                pointAndFigureBarsUpdatedDelegate(quarevia_point_and_figure_bars, index_);
            }
        }

        /// <summary>
        /// SubMinuteBarsAdded forwards its QUAREVIASubMinuteBars argument alone.
        /// </summary>
        public void SubMinuteBarsAdded(QUAREVIASubMinuteBars quarevia_submintue_bars)
        {
            _ICQGCELEvents_SubMinuteBarsAddedEventHandler subMinuteBarsAddedDelegate = this.m_SubMinuteBarsAddedDelegate;
            if (subMinuteBarsAddedDelegate != null)
            {
                subMinuteBarsAddedDelegate(quarevia_submintue_bars);
            }
        }

        /// <summary>
        /// SubMinuteBarsInserted forwards the QUAREVIASubMinuteBars object and index_ in that
        /// order.
        /// </summary>
        public void SubMinuteBarsInserted(QUAREVIASubMinuteBars quarevia_subminute_bars, int index_)
        {
            _ICQGCELEvents_SubMinuteBarsInsertedEventHandler subMinuteBarsInsertedDelegate = this.m_SubMinuteBarsInsertedDelegate;
            if (subMinuteBarsInsertedDelegate != null)
            {
                subMinuteBarsInsertedDelegate(quarevia_subminute_bars, index_);
            }
        }

        /// <summary>
        /// SubMinuteBarsRemoved takes the same argument types as SubMinuteBarsInserted and forwards
        /// them unchanged.
        /// </summary>
        public void SubMinuteBarsRemoved(QUAREVIASubMinuteBars quarevia_subminute_bars, int index_)
        {
            _ICQGCELEvents_SubMinuteBarsRemovedEventHandler subMinuteBarsRemovedDelegate = this.m_SubMinuteBarsRemovedDelegate;
            if (subMinuteBarsRemovedDelegate != null)
            {
                subMinuteBarsRemovedDelegate(quarevia_subminute_bars, index_);
            }
        }

        /// <summary>
        /// Unlike the Added, Inserted and Removed sub-minute callbacks, this one receives a
        /// CQGSubMinuteBars object. It goes to the handler unchanged, together with index_.
        /// </summary>
        public void SubMinuteBarsUpdated(CQGSubMinuteBars cqg_subminute_bars, int index_)
        {
            _ICQGCELEvents_SubMinuteBarsUpdatedEventHandler subMinuteBarsUpdatedDelegate = this.m_SubMinuteBarsUpdatedDelegate;
            if (subMinuteBarsUpdatedDelegate != null)
            {
                subMinuteBarsUpdatedDelegate(cqg_subminute_bars, index_);
            }
        }

        /// <summary>
        /// TFlowBarsAdded forwards the CQGTFlowBars object alone.
        /// </summary>
        public void TFlowBarsAdded(CQGTFlowBars cqg_tflow_bars)
        {
            _ICQGCELEvents_TFlowBarsAddedEventHandler tFlowBarsAddedDelegate = this.m_TFlowBarsAddedDelegate;
            if (tFlowBarsAddedDelegate != null)
            {
                tFlowBarsAddedDelegate(cqg_tflow_bars);
            }
        }

        /// <summary>
        /// TFlowBarsInserted adds index_ after the CQGTFlowBars object.
        /// </summary>
        public void TFlowBarsInserted(CQGTFlowBars cqg_tflow_bars, int index_)
        {
            _ICQGCELEvents_TFlowBarsInsertedEventHandler tFlowBarsInsertedDelegate = this.m_TFlowBarsInsertedDelegate;
            if (tFlowBarsInsertedDelegate != null)
            {
                tFlowBarsInsertedDelegate(cqg_tflow_bars, index_);
            }
        }

        /// <summary>
        /// TFlowBarsRemoved forwards the same two arguments through its own delegate field.
        /// </summary>
        public void TFlowBarsRemoved(CQGTFlowBars cqg_tflow_bars, int index_)
        {
            _ICQGCELEvents_TFlowBarsRemovedEventHandler tFlowBarsRemovedDelegate = this.m_TFlowBarsRemovedDelegate;
            if (tFlowBarsRemovedDelegate != null)
            {
                tFlowBarsRemovedDelegate(cqg_tflow_bars, index_);
            }
        }

        /// <summary>
        /// TFlowBarsUpdated follows the same pattern as the two callbacks above.
        /// </summary>
        public void TFlowBarsUpdated(CQGTFlowBars cqg_tflow_bars, int index_)
        {
            _ICQGCELEvents_TFlowBarsUpdatedEventHandler tFlowBarsUpdatedDelegate = this.m_TFlowBarsUpdatedDelegate;
            if (tFlowBarsUpdatedDelegate != null)
            {
                tFlowBarsUpdatedDelegate(cqg_tflow_bars, index_);
            }
        }

        /// <summary>
        /// added_ticks_count travels alongside the ticks object. Nothing here compares it with the
        /// object's contents, so the handler receives the count exactly as the COM side sent it.
        /// </summary>
        public void TicksAdded(CQGTicks cqg_ticks, int added_ticks_count)
        {
            _ICQGCELEvents_TicksAddedEventHandler ticksAddedDelegate = this.m_TicksAddedDelegate;
            if (ticksAddedDelegate != null)
            {
                ticksAddedDelegate(cqg_ticks, added_ticks_count);
            }
        }

        /// <summary>
        /// TimedBarsAdded forwards the CQGTimedBars object alone.
        /// </summary>
        public void TimedBarsAdded(CQGTimedBars cqg_timed_bars)
        {
            _ICQGCELEvents_TimedBarsAddedEventHandler timedBarsAddedDelegate = this.m_TimedBarsAddedDelegate;
            if (timedBarsAddedDelegate != null)
            {
                timedBarsAddedDelegate(cqg_timed_bars);
            }
        }

        /// <summary>
        /// TimedBarsInserted forwards the bars object and then index_.
        /// </summary>
        public void TimedBarsInserted(CQGTimedBars cqg_timed_bars, int index_)
        {
            _ICQGCELEvents_TimedBarsInsertedEventHandler timedBarsInsertedDelegate = this.m_TimedBarsInsertedDelegate;
            if (timedBarsInsertedDelegate != null)
            {
                timedBarsInsertedDelegate(cqg_timed_bars, index_);
            }
        }

        /// <summary>
        /// TimedBarsRemoved mirrors Inserted, reading m_TimedBarsRemovedDelegate instead.
        /// </summary>
        public void TimedBarsRemoved(CQGTimedBars cqg_timed_bars, int index_)
        {
            _ICQGCELEvents_TimedBarsRemovedEventHandler timedBarsRemovedDelegate = this.m_TimedBarsRemovedDelegate;
            if (timedBarsRemovedDelegate != null)
            {
                timedBarsRemovedDelegate(cqg_timed_bars, index_);
            }
        }

        /// <summary>
        /// TimedBarsUpdated mirrors the two callbacks above and differs only in its field.
        /// </summary>
        public void TimedBarsUpdated(CQGTimedBars cqg_timed_bars, int index_)
        {
            _ICQGCELEvents_TimedBarsUpdatedEventHandler timedBarsUpdatedDelegate = this.m_TimedBarsUpdatedDelegate;
            if (timedBarsUpdatedDelegate != null)
            {
                timedBarsUpdatedDelegate(cqg_timed_bars, index_);
            }
        }

        /// <summary>
        /// YieldsAdded forwards the CQGYields object alone.
        /// </summary>
        public void YieldsAdded(CQGYields cqg_yields)
        {
            _ICQGCELEvents_YieldsAddedEventHandler yieldsAddedDelegate = this.m_YieldsAddedDelegate;
            if (yieldsAddedDelegate != null)
            {
                yieldsAddedDelegate(cqg_yields);
            }
        }

        /// <summary>
        /// YieldsInserted forwards the yields object and then index_.
        /// </summary>
        public void YieldsInserted(CQGYields cqg_yields, int index_)
        {
            _ICQGCELEvents_YieldsInsertedEventHandler yieldsInsertedDelegate = this.m_YieldsInsertedDelegate;
            if (yieldsInsertedDelegate != null)
            {
                yieldsInsertedDelegate(cqg_yields, index_);
            }
        }

        /// <summary>
        /// YieldsRemoved takes the same two arguments as YieldsInserted and forwards them
        /// unchanged.
        /// </summary>
        public void YieldsRemoved(CQGYields cqg_yields, int index_)
        {
            _ICQGCELEvents_YieldsRemovedEventHandler yieldsRemovedDelegate = this.m_YieldsRemovedDelegate;
            if (yieldsRemovedDelegate != null)
            {
                yieldsRemovedDelegate(cqg_yields, index_);
            }
        }

        /// <summary>
        /// YieldsUpdated, the last of the forwarding callbacks, uses the same null check and call
        /// as every method above it.
        /// </summary>
        public void YieldsUpdated(CQGYields cqg_yields, int index_)
        {
            _ICQGCELEvents_YieldsUpdatedEventHandler yieldsUpdatedDelegate = this.m_YieldsUpdatedDelegate;
            if (yieldsUpdatedDelegate != null)
            {
                yieldsUpdatedDelegate(cqg_yields, index_);
            }
        }

        /// <summary>
        /// Internal, so only this assembly creates sinks. They start with no cookie and no handler;
        /// the provider fills in both after Advise.
        /// </summary>
        internal _ICQGCELEvents_SinkHelper()
        {
            // m_dwCookie starts at 0 and holds a real cookie only after the provider writes the
            // value Advise returned.
            this.m_dwCookie = 0;
            // A new object's reference fields already start null, so these assignments produce the
            // same state as the defaults. Every delegate is null, and every callback returns at
            // its null check until the provider sets one field.
            this.m_AccountChangedDelegate = null;
            this.m_AdvancedStudyAddedDelegate = null;
            this.m_AdvancedStudyDefinitionsResolvedDelegate = null;
            this.m_AdvancedStudyInsertedDelegate = null;
            this.m_AdvancedStudyRemovedDelegate = null;
            this.m_AdvancedStudyResolvedDelegate = null;
            this.m_AdvancedStudyUpdatedDelegate = null;
            this.m_AlgorithmicOrderPlacedDelegate = null;
            this.m_AlgorithmicOrderRegistrationCompleteDelegate = null;
            this.m_AllOrdersCanceledDelegate = null;
            this.m_AuthenticationStatusChangedDelegate = null;
            this.m_BarsTimestampsResolvedDelegate = null;
            this.m_CELStartedDelegate = null;
            this.m_CommodityInstrumentsResolvedDelegate = null;
            this.m_ConditionAddedDelegate = null;
            this.m_ConditionDefinitionsResolvedDelegate = null;
            this.m_ConditionInsertedDelegate = null;
            this.m_ConditionRemovedDelegate = null;
            this.m_ConditionResolvedDelegate = null;
            this.m_ConditionUpdatedDelegate = null;
            this.m_ConstantVolumeBarsAddedDelegate = null;
            this.m_ConstantVolumeBarsInsertedDelegate = null;
            this.m_ConstantVolumeBarsRemovedDelegate = null;
            this.m_ConstantVolumeBarsResolvedDelegate = null;
            this.m_ConstantVolumeBarsUpdatedDelegate = null;
            this.m_CurrencyRatesChangedDelegate = null;
            this.m_CustomSessionsResolvedDelegate = null;
            this.m_CustomStudyAddedDelegate = null;
            this.m_CustomStudyDefinitionsResolvedDelegate = null;
            this.m_CustomStudyInsertedDelegate = null;
            this.m_CustomStudyRemovedDelegate = null;
            this.m_CustomStudyResolvedDelegate = null;
            this.m_CustomStudyUpdatedDelegate = null;
            this.m_DataConnectionStatusChangedDelegate = null;
            this.m_DataErrorDelegate = null;
            this.m_DataSourceSymbolsResolvedDelegate = null;
            this.m_DataSourcesResolvedDelegate = null;
            this.m_ExpressionAddedDelegate = null;
            this.m_ExpressionInsertedDelegate = null;
            this.m_ExpressionRemovedDelegate = null;
            this.m_ExpressionResolvedDelegate = null;
            this.m_ExpressionUpdatedDelegate = null;
            this.m_GWConnectionStatusChangedDelegate = null;
            this.m_GWEnvironmentChangedDelegate = null;
            this.m_HistoricalSessionsResolvedDelegate = null;
            this.m_ICConnectionStatusChangedDelegate = null;
            this.m_IncorrectSymbolDelegate = null;
            this.m_InstrumentChangedDelegate = null;
            this.m_InstrumentDOMChangedDelegate = null;
            this.m_InstrumentSubscribedDelegate = null;
            this.m_InstrumentsGroupChangedDelegate = null;
            this.m_InstrumentsGroupResolvedDelegate = null;
            this.m_IsReadyDelegate = null;
            this.m_LineTimeChangedDelegate = null;
            this.m_ManualFillChangedDelegate = null;
            this.m_ManualFillUpdateResolvedDelegate = null;
            this.m_ManualFillsResolvedDelegate = null;
            this.m_OnIdleDelegate = null;
            this.m_OnQueryProgressDelegate = null;
            this.m_OrderChangedDelegate = null;
            this.m_PasswordChangedDelegate = null;
            this.m_PointAndFigureBarsAddedDelegate = null;
            this.m_PointAndFigureBarsInsertedDelegate = null;
            this.m_PointAndFigureBarsRemovedDelegate = null;
            this.m_PointAndFigureBarsResolvedDelegate = null;
            this.m_PointAndFigureBarsUpdatedDelegate = null;
            this.m_PositionsStatementResolvedDelegate = null;
            this.m_QFormulaDefinitionsResolvedDelegate = null;
            this.m_StrategyDefinitionProgressDelegate = null;
            this.m_SubMinuteBarsAddedDelegate = null;
            this.m_SubMinuteBarsInsertedDelegate = null;
            this.m_SubMinuteBarsRemovedDelegate = null;
            this.m_SubMinuteBarsResolvedDelegate = null;
            this.m_SubMinuteBarsUpdatedDelegate = null;
            this.m_SummariesStatementResolvedDelegate = null;
            this.m_TFlowBarsAddedDelegate = null;
            this.m_TFlowBarsInsertedDelegate = null;
            this.m_TFlowBarsRemovedDelegate = null;
            this.m_TFlowBarsResolvedDelegate = null;
            this.m_TFlowBarsUpdatedDelegate = null;
            this.m_TicksAddedDelegate = null;
            this.m_TicksResolvedDelegate = null;
            this.m_TimedBarsAddedDelegate = null;
            this.m_TimedBarsInsertedDelegate = null;
            this.m_TimedBarsRemovedDelegate = null;
            this.m_TimedBarsResolvedDelegate = null;
            this.m_TimedBarsUpdatedDelegate = null;
            this.m_TradableCommoditiesResolvedDelegate = null;
            this.m_TradableExchangesResolvedDelegate = null;
            this.m_TradingSystemAddNotificationDelegate = null;
            this.m_TradingSystemDefinitionsResolvedDelegate = null;
            this.m_TradingSystemInsertNotificationDelegate = null;
            this.m_TradingSystemRemoveNotificationDelegate = null;
            this.m_TradingSystemResolvedDelegate = null;
            this.m_TradingSystemTradeRelationAddNotificationDelegate = null;
            this.m_TradingSystemUpdateNotificationDelegate = null;
            this.m_YieldsAddedDelegate = null;
            this.m_YieldsInsertedDelegate = null;
            this.m_YieldsRemovedDelegate = null;
            this.m_YieldsResolvedDelegate = null;
            // Once the constructor returns, the sink has no handler. A callback that arrives
            // before the provider sets the field is ignored rather than failing.
            this.m_YieldsUpdatedDelegate = null;
        }
    }
}
