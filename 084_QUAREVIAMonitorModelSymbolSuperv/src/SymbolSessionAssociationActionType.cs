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
        Removed
    }
}
