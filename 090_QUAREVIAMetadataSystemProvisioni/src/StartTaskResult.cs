namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using QUAREVIA.Metadata.Service.ProvisioningContract;

  /// <summary>
  /// Contains the output of a "start task" operation: the task key, and an appropriate error code indicating
  /// the success or failure of the operation.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "OK.")]
  [global::System.Serializable]
  public class StartTaskResult
  {
    /// <summary>
    /// The task key.
    /// </summary>
    public int TaskKey;

    /// <summary>
    /// The provisioning error code.
    /// </summary>
    public ProvisioningErrorCode ErrorCode;

    /// <summary>
    /// Initializes a new instance of the <see cref="StartTaskResult" /> class.
    /// </summary>
    public StartTaskResult()
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="StartTaskResult" /> class.
    /// </summary>
    /// <param name="errorCode">The error code.</param>
    /// <param name="taskKey">The task key.</param>
    public StartTaskResult(ProvisioningErrorCode errorCode, int taskKey)
    {
      ErrorCode = errorCode;
      TaskKey = taskKey;
    }
  }
}
