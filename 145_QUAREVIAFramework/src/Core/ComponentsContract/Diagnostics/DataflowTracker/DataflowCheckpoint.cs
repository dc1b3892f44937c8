namespace QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker
{
    /// <summary>
    /// A point of a dataflow whose time is recorded by the dataflow tracker.
    /// </summary>
    public enum DataflowCheckpoint
    {
        /// <summary>Async requests completed.</summary>
        AsyncRequestsCompleted,

        /// <summary>Async requests started.</summary>
        AsyncRequestsStarted,

        /// <summary>Ax after complete initialization.</summary>
        AxAfterCompleteInitialization,

        /// <summary>Ax after load from archive.</summary>
        AxAfterLoadFromArchive,

        /// <summary>Ax before complete initialization.</summary>
        AxBeforeCompleteInitialization,

        /// <summary>Ax before load from archive.</summary>
        AxBeforeLoadFromArchive,

        /// <summary>Ax constructor.</summary>
        AxConstructor,

        /// <summary>Ax initialize.</summary>
        AxInitialize,

        /// <summary>Ax initialized.</summary>
        AxInitialized,

        /// <summary>Body resolved expressions processing finish.</summary>
        BodyResolvedExpressionsProcessingFinish,

        /// <summary>Body resolved expressions processing start.</summary>
        BodyResolvedExpressionsProcessingStart,

        /// <summary>Body symbol resolved invoke finish.</summary>
        BodySymbolResolvedInvokeFinish,

        /// <summary>Body symbol resolved invoke start.</summary>
        BodySymbolResolvedInvokeStart,

        /// <summary>Calls puts month symbol request started.</summary>
        CallsPutsMonthSymbolRequestStarted,

        /// <summary>Creating option value outputs started.</summary>
        CreatingOptionValueOutputsStarted,

        /// <summary>Draw.</summary>
        Draw,

        /// <summary>Grid u i redraw begin.</summary>
        GridUIRedrawBegin,

        /// <summary>Grid u i redraw end.</summary>
        GridUIRedrawEnd,

        /// <summary>Launch info parsing.</summary>
        LaunchInfoParsing,

        /// <summary>Monitor initializing.</summary>
        MonitorInitializing,

        /// <summary>Option instrument data changed.</summary>
        OptionInstrumentDataChanged,

        /// <summary>Option instrument data processed.</summary>
        OptionInstrumentDataProcessed,

        /// <summary>Option instrument data request started.</summary>
        OptionInstrumentDataRequestStarted,

        /// <summary>Option instrument data subscribed.</summary>
        OptionInstrumentDataSubscribed,

        /// <summary>Option window model commodity applying finished.</summary>
        OptionWindowModelCommodityApplyingFinished,

        /// <summary>Option window model commodity applying started.</summary>
        OptionWindowModelCommodityApplyingStarted,

        /// <summary>Portfolio data loading.</summary>
        PortfolioDataLoading,

        /// <summary>Portfolio monitor painter finished.</summary>
        PortfolioMonitorPainterFinished,

        /// <summary>Portfolio monitor painter started.</summary>
        PortfolioMonitorPainterStarted,

        /// <summary>Portfolio setting applying.</summary>
        PortfolioSettingApplying,

        /// <summary>Portfolio settings applied.</summary>
        PortfolioSettingsApplied,

        /// <summary>Portfolio settings xml parsing.</summary>
        PortfolioSettingsXmlParsing,

        /// <summary>Portfolio xml loading.</summary>
        PortfolioXmlLoading,

        /// <summary>Prepare.</summary>
        Prepare,

        /// <summary>Refreshing end.</summary>
        RefreshingEnd,

        /// <summary>Refreshing start.</summary>
        RefreshingStart,

        /// <summary>Requesting calls puts month symbol.</summary>
        RequestingCallsPutsMonthSymbol,

        /// <summary>Symbol request executing.</summary>
        SymbolRequestExecuting,

        /// <summary>Symbol request posting.</summary>
        SymbolRequestPosting,

        /// <summary>Symbol request sending.</summary>
        SymbolRequestSending,

        /// <summary>Symbol request starting.</summary>
        SymbolRequestStarting,

        /// <summary>Symbol resolution begin.</summary>
        SymbolResolutionBegin,

        /// <summary>Symbol resolution started.</summary>
        SymbolResolutionStarted,

        /// <summary>Symbol resolver resolve called.</summary>
        SymbolResolverResolveCalled,

        /// <summary>Symbol supervisor input supervisor processed.</summary>
        SymbolSupervisorInputSupervisorProcessed
    }
}
