namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// ContractUnavailable is 0, so an unset status reads as that, not as NoData.
    /// </summary>
    public enum MonitorCellStatus
    {
        ContractUnavailable,
        ContractResolutionInProgress,
        UnresolvableText,
        DataRequestNotConfigured,
        DataNotApplicable,
        DataNotRequested,
        DataRequestInProgress,
        DataRequestFailed,
        NoData,
        HasData,
        NotEnabled,
        Available,
        Undefined,
        FormulaEvalProcessing,
        DataInProgress,
        NewCellWithUnavailableData,
        NewCellWithUnavailableDataClearOldDataValue,
        CellWithUnavailableData,
        CellHolderSymbolDoesNotExist,
        CellHolderConfigurationIsIncompleteOrInvalid,
        CellHolderFilterFailed,
        None,
        OK,
        ErrorAlerted,
        Acknowledged,
        ActiveOutput,
        DataWaitRequest,
        DataWaitSuccess,
        DataWaitError,
        DataWarningNoData,
        /// <summary>Used by 054's ViewAreaInfoProvider, which shows no tooltip over a blocked cell.</summary>
        Blocked,
        /// <summary>Used by 054's ViewAreaInfoProvider, which shows no tooltip for a price cell in this state.</summary>
        NotAllowHiddenPriceLine,
        /// <summary>Used by 054's GridControl, which allows no cell action in this state.</summary>
        MarketNotRunningOrNotResolved,
        /// <summary>Used by 054's PortfolioMonitorMenuManager: a long position cell is not converted to a chart.</summary>
        Long,
        /// <summary>Used by 054's PortfolioMonitorMenuManager: a short position cell is not converted to a chart.</summary>
        Short,
        /// <summary>Used by 054's PortfolioMonitorMenuManager: a flat position cell is not converted to a chart.</summary>
        Flat
    }
}
