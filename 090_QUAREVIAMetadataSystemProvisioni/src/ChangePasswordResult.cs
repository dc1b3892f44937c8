namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using QUAREVIA.Metadata.Service.ProvisioningContract;

  /// <summary>
  /// Defines the results of a password change request.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "OK.")]
  [global::System.Serializable]
  public struct ChangePasswordResult
  {
    private ProvisioningErrorCode _errorCode;

    private string[] _errorMessageArguments;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChangePasswordResult" /> struct.
    /// </summary>
    /// <param name="errorCode">The error code.</param>
    public ChangePasswordResult(ProvisioningErrorCode errorCode)
    {
      _errorCode = errorCode;
      // A struct constructor must assign every field, so the message arguments are set to null
      // here rather than to an empty array.
      _errorMessageArguments = null;
    }

    /// <summary>
    /// Gets or sets the error code.
    /// </summary>
    /// <value>The error code.</value>
    public ProvisioningErrorCode ErrorCode
    {
      get
      {
        return _errorCode;
      }

      set
      {
        _errorCode = value;
      }
    }

    /// <summary>
    /// Gets or sets the error message arguments.
    /// </summary>
    /// <value></value>
    public string[] ErrorMessageArguments
    {
      get
      {
        return _errorMessageArguments;
      }

      set
      {
        _errorMessageArguments = value;
      }
    }
  }
}
