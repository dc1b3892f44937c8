namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using QUAREVIA.Metadata.Service.ProvisioningContract;

  /// <summary>
  /// Used to register an unregistered system.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "OK.")]
  [global::System.Serializable]
  public class RegisterSystemResult
  {
    #region Fields

    private int _systemKey;
    private ProvisioningErrorCode _errorCode;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RegisterSystemResult" /> class.
    /// </summary>
    public RegisterSystemResult()
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="RegisterSystemResult" /> class.
    /// </summary>
    /// <param name="systemKey">The system key.</param>
    public RegisterSystemResult(int systemKey)
    {
      _systemKey = systemKey;
      _errorCode = ProvisioningErrorCode.NoError;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RegisterSystemResult" /> class.
    /// </summary>
    /// <param name="errorCode">The error code.</param>
    public RegisterSystemResult(ProvisioningErrorCode errorCode)
    {
      // -1 marks that no system was registered; a successful registration stores the key given,
      // which is not checked for range.
      _systemKey = -1;
      _errorCode = errorCode;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the system key.
    /// </summary>
    /// <value>The system key.</value>
    public int SystemKey
    {
      get
      {
        return _systemKey;
      }

      set
      {
        _systemKey = value;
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
