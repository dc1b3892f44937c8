namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using QUAREVIA.Metadata.Service.ProvisioningContract;

  /// <summary>
  /// Contains the output of a "get segments configuration" action: the configuration XML and an appropriate error code indicating
  /// the success or failure of the operation.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "OK.")]
  [global::System.Serializable]
  public class SegmentsConfigurationResult
  {
    /// <summary>
    /// The segments configuration XML.
    /// </summary>
    public string SegmentsConfiguration;

    /// <summary>
    /// The provisioning error code.
    /// </summary>
    public ProvisioningErrorCode ErrorCode;
  }
}
