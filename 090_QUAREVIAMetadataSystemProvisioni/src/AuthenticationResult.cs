namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using global::System;

  using QUAREVIA.Metadata.Service.ProvisioningContract;
  using QUAREVIA.Metadata.Service.ProvisioningContract.Login;

  /// <summary>
  /// Contains the output of a "authentication" operation: the login token, and an appropriate error code indicating
  /// the success or failure of the operation.
  /// </summary>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "OK.")]
  [global::System.Serializable]
  public class AuthenticationResult
  {
    #region Constants and Fields

    /// <summary>
    /// The error message arguments.
    /// </summary>
    protected string[] errorMessageArguments;

    /// <summary>
    /// The active login session
    /// </summary>
    protected LoginSessionDescriptor[] activeLoginSessions;

    /// <summary>
    /// The identity key.
    /// </summary>
    protected int identityKey;

    /// <summary>
    /// The provisioning error code.
    /// </summary>
    protected ProvisioningErrorCode provisioningErrorCode;

    /// <summary>
    /// The session id.
    /// </summary>
    protected int sessionID;

    /// <summary>
    /// The session token.
    /// </summary>
    protected Guid sessionToken;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AuthenticationResult" /> class.
    /// </summary>
    public AuthenticationResult()
    {
      // The default instance counts as authenticated because its code is NoError, while -1 keys
      // mark that no session or identity has been assigned.
      provisioningErrorCode = ProvisioningErrorCode.NoError;
      identityKey = -1;
      sessionID = -1;
      // The array starts empty rather than null here, but the other constructors and the setter
      // can still store null.
      errorMessageArguments = new string[0];
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AuthenticationResult" /> class.
    /// </summary>
    /// <param name="sessionID">The session id.</param>
    /// <param name="sessionToken">The session token.</param>
    /// <param name="identityKey">The identity key.</param>
    /// <param name="error">The error.</param>
    /// <param name="errorMessageArgs">The error message args.</param>
    public AuthenticationResult(int sessionID, Guid sessionToken, int identityKey, ProvisioningErrorCode error, string[] errorMessageArgs)
    {
      // Stores the values exactly as given. ActiveLoginSessions stays null unless the six-argument
      // overload is used.
      this.sessionID = sessionID;
      this.sessionToken = sessionToken;
      this.identityKey = identityKey;
      provisioningErrorCode = error;
      errorMessageArguments = errorMessageArgs;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AuthenticationResult" /> class.
    /// </summary>
    /// <param name="sessionID">The session id.</param>
    /// <param name="sessionToken">The session token.</param>
    /// <param name="identityKey">The identity key.</param>
    /// <param name="error">The error.</param>
    /// <param name="errorMessageArgs">The error message args.</param>
    /// <param name="activeLoginSessions">The active login sessions.</param>
    public AuthenticationResult(int sessionID, Guid sessionToken, int identityKey, ProvisioningErrorCode error, string[] errorMessageArgs, LoginSessionDescriptor[] activeLoginSessions)
    {
      this.sessionID = sessionID;
      this.sessionToken = sessionToken;
      this.identityKey = identityKey;
      provisioningErrorCode = error;
      errorMessageArguments = errorMessageArgs;
      this.activeLoginSessions = activeLoginSessions;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets a value indicating whether this instance is authenticated.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is authenticated; otherwise, <c>false</c>.
    /// </value>
    public bool IsAuthenticated
    {
      // Authentication success depends only on the error code, not on the session ID, the token or
      // the identity key.
      get
      {
        return provisioningErrorCode == ProvisioningErrorCode.NoError;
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
        return errorMessageArguments;
      }

      set
      {
        errorMessageArguments = value;
      }
    }

    /// <summary>
    /// Gets or sets the session ID.
    /// </summary>
    /// <value>The session ID.</value>
    public int SessionID
    {
      get
      {
        return sessionID;
      }

      set
      {
        sessionID = value;
      }
    }

    /// <summary>
    /// Gets or sets the session token.
    /// </summary>
    /// <value>The session token.</value>
    public Guid SessionToken
    {
      get
      {
        return sessionToken;
      }

      set
      {
        sessionToken = value;
      }
    }

    /// <summary>
    /// Gets or sets the identity key.
    /// </summary>
    /// <value>The identity key.</value>
    public int IdentityKey
    {
      get
      {
        return identityKey;
      }

      set
      {
        identityKey = value;
      }
    }

    /// <summary>
    /// Gets or sets the authentication error code.
    /// </summary>
    /// <value>The authentication error code.</value>
    public ProvisioningErrorCode AuthenticationErrorCode
    {
      get
      {
        return provisioningErrorCode;
      }

      set
      {
        provisioningErrorCode = value;
      }
    }

    /// <summary>
    /// List of active login sessions.
    /// </summary>
    public LoginSessionDescriptor[] ActiveLoginSessions
    {
      // May be null; ErrorCodeMapping.CreateException tries the session-array exception
      // constructor only when this array is non-null.
      get { return activeLoginSessions; }
      set { activeLoginSessions = value; }
    }

    #endregion
  }
}
