namespace QUAREVIA.Monitor.Model.SymbolSupervisor
{
    /// <summary>
    /// Undefined is the default value and causes no change when synchronizing.
    /// </summary>
    public enum SymbolSessionAssociationActionType
    {
        Undefined,
        Added,
        Modified,
        Removed,
        /// <summary>Used by 143's AnalyticsControllerBase.</summary>
        AddingAssociation = Added,
        /// <summary>Used by 143's AnalyticsControllerBase.</summary>
        ChangingAssociation = Modified,
        /// <summary>Used by 143's AnalyticsControllerBase.</summary>
        DeletingAssociation = Removed
    }
}
