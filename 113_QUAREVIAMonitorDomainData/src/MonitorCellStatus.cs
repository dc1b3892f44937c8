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
        DataWarningNoData
    }
}
