namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using QUAREVIA.Metadata.Domain.Provisioning;

  /// <summary>
  /// Structure returned from the get segments configuration XML functions. Contains the conifguration XML
  /// as well as an appropriate error code indicating the success (or failure) of the operation.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "OK.")]
  [global::System.Serializable]
  public class ProvisioningResult
  {
    /// <summary>
    /// The configuration XML.
    /// </summary>
    public string ConfigurationXML;

    /// <summary>
    /// The authentication result.
    /// </summary>
    public AuthenticationResult AuthenticationResult;

    /// <summary>
    /// The entity keys.
    /// </summary>
    public ProvisioningEntityKeys EntityKeys;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProvisioningResult"/> class.
    /// </summary>
    public ProvisioningResult()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProvisioningResult"/> class.
    /// </summary>
    /// <param name="configurationXML">The configuration XML.</param>
    /// <param name="result">The result.</param>
    /// <param name="entityKeys">The entity keys.</param>
    public ProvisioningResult(string configurationXML, AuthenticationResult result, ProvisioningEntityKeys entityKeys)
      : this(configurationXML, result)
    {
      EntityKeys = entityKeys;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProvisioningResult"/> class.
    /// </summary>
    /// <param name="configurationXML">The configuration XML.</param>
    /// <param name="result">The result.</param>
    public ProvisioningResult(string configurationXML, AuthenticationResult result)
    {
      ConfigurationXML = configurationXML;
      AuthenticationResult = result;
    }
  }
}
