namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
  /// <summary> The reference to class that hold link to filterign, effective or base repositories. </summary>
  public enum ContextHolderType
  {
    /// <summary>
    /// The members take the default values 0, 1 and 2 in declaration order.
    /// </summary>
    VisualParametersContextHolder,
    FilteringParametersContextHolder,
    ColumnStorageContextHolder,
  }
}
