namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using QUAREVIA.Metadata.Service.ProvisioningContract;

  /// <summary>
  /// Structure returned from the GetAvailableUpdates
  /// function.  Contains the error code and a SoftwareVersionInfo[]
  /// of new versions available.  The SoftwareVersionInfo[] will always
  /// be null if the ErrorCode is not equal to NoError.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "OK.")]
  [global::System.Serializable]
  public class GetAvailableUpdatesResult
  {
    /// <summary>
    /// The error code encountered during the check for new versions.
    /// </summary>
    public ProvisioningErrorCode ErrorCode;

    /// <summary>
    /// The new versions available.
    /// </summary>
    public SoftwareVersionInfo[] SoftwareVersionInfo;

    /// <summary>
    /// The error message arguments.
    /// </summary>
    public string[] ErrorMessageArguments;

    /// <summary>
    /// Initializes a new instance of the <see cref="GetAvailableUpdatesResult" /> class.
    /// </summary>
    public GetAvailableUpdatesResult()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GetAvailableUpdatesResult" /> class.
    /// </summary>
    /// <param name="errorCode">The error code.</param>
    /// <param name="errorMessageArguments">The error message arguments.</param>
    public GetAvailableUpdatesResult(ProvisioningErrorCode errorCode, string[] errorMessageArguments)
    {
      // Only the error constructor sets the message arguments; a successful result leaves them
      // null.
      ErrorCode = errorCode;
      ErrorMessageArguments = errorMessageArguments;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GetAvailableUpdatesResult" /> class.
    /// </summary>
    /// <param name="softwareVersionInfo">The software version info.</param>
    public GetAvailableUpdatesResult(SoftwareVersionInfo[] softwareVersionInfo)
    {
      // A null array passed in is still reported as NoError, so an empty or null version list is a
      // success and not an error.
      this.ErrorCode = ProvisioningErrorCode.NoError;
      this.SoftwareVersionInfo = softwareVersionInfo;
    }
  }
}
