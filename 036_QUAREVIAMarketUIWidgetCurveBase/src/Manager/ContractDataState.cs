namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
    /// <summary>
    /// Defines contract data resolution status
    /// </summary>
    public enum ContractDataState
    {
        Undefined,
        /// <summary>
        /// Resolving equals Undefined, so a new contract reads as resolving; switch on one of the
        /// two only.
        /// </summary>
        Resolving = Undefined,
        Resolved,
        Error
    }
}
