namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using QUAREVIA.Metadata.Service.ProvisioningContract;

  /// <summary>
  /// Structure returned from the GetVersioningInfo function.  Consists of all of the
  /// information on the most recently deployed versions.  An authentication result
  /// is included in case there is an error with the server information provided
  /// by the client.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "OK.")]
  [global::System.Serializable]
  public class VersioningInfoResult
  {
    /// <summary>
    /// The authenticcation result.
    /// </summary>
    public AuthenticationResult AuthenticationResult;

    /// <summary>
    /// The new versions available.
    /// </summary>
    public SoftwareVersionInfo[] SoftwareVersionInfo;

    /// <summary>
    /// Initializes a new instance of the <see cref="VersioningInfoResult"/> class.
    /// </summary>
    public VersioningInfoResult()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="VersioningInfoResult"/> class.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <param name="vers">The vers.</param>
    public VersioningInfoResult(AuthenticationResult result, SoftwareVersionInfo[] vers)
    {
      AuthenticationResult = result;
      SoftwareVersionInfo = vers;
    }
  }
}
