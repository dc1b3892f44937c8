namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using QUAREVIA.Metadata.Service.ProvisioningContract;

  /// <summary>
  /// Encapsulates the password requirements.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "OK.")]
  [global::System.Serializable]
  public class PasswordRequirementsResult
  {
    #region Fields

    private ProvisioningErrorCode _errorCode;
    private PasswordRequirements _passwordRequirements;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PasswordRequirementsResult" /> class.
    /// </summary>
    public PasswordRequirementsResult()
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="PasswordRequirementsResult" /> class.
    /// </summary>
    /// <param name="requirements">The requirements.</param>
    public PasswordRequirementsResult(PasswordRequirements requirements)
    {
      // NoError is set even if the requirements passed in are null, so callers cannot rely on the
      // code alone to know the object is non-null.
      _passwordRequirements = requirements;
      _errorCode = ProvisioningErrorCode.NoError;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PasswordRequirementsResult" /> class.
    /// </summary>
    /// <param name="errorCode">The error code.</param>
    public PasswordRequirementsResult(ProvisioningErrorCode errorCode)
    {
      _errorCode = errorCode;
      _passwordRequirements = null;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the password requirements.
    /// </summary>
    /// <value>The password requirements.</value>
    public PasswordRequirements PasswordRequirements
    {
      get
      {
        return _passwordRequirements;
      }

      set
      {
        _passwordRequirements = value;
      }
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

    #endregion
  }
}
