namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using QUAREVIA.Metadata.Service.ProvisioningContract;

  /// <summary>
  /// Records whether a password change is needed for a user.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "OK.")]
  [global::System.Serializable]
  public class PasswordChangeNeededResult
  {
    #region Fields

    private ProvisioningErrorCode _errorCode;
    private bool _isPasswordChangeNeeded;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PasswordChangeNeededResult" /> class.
    /// </summary>
    public PasswordChangeNeededResult()
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="PasswordChangeNeededResult" /> class.
    /// </summary>
    /// <param name="isPasswordChangeNeeded">if set to <c>true</c> [is password change needed].</param>
    public PasswordChangeNeededResult(bool isPasswordChangeNeeded)
    {
      _isPasswordChangeNeeded = isPasswordChangeNeeded;
      _errorCode = ProvisioningErrorCode.NoError;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PasswordChangeNeededResult" /> class.
    /// </summary>
    /// <param name="errorCode">The error code.</param>
    public PasswordChangeNeededResult(ProvisioningErrorCode errorCode)
    {
      // When a call fails, the flag is forced to false, so callers must check ErrorCode before
      // trusting IsPasswordChangeNeeded.
      _isPasswordChangeNeeded = false;
      _errorCode = errorCode;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether this instance is password change needed.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is password change needed; otherwise, <c>false</c>.
    /// </value>
    public bool IsPasswordChangeNeeded
    {
      get
      {
        return _isPasswordChangeNeeded;
      }

      set
      {
        _isPasswordChangeNeeded = value;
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
