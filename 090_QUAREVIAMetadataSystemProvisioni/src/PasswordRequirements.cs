namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using global::System;
  using global::System.Diagnostics.CodeAnalysis;
  using global::System.Text;

  using QUAREVIA.Framework.Core.Utility;

  ///<summary>
  /// Serializable structure containing password requirement information.
  ///</summary>
  /// <seealso cref="PasswordRequirementsResult"/>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "OK.")]
  [global::System.Serializable]
  public class PasswordRequirements
  {
    private NullableInt32 _expirationWithoutChangeDays;

    private NullableInt32 _maximumTimesUsable;

    private NullableInt32 _minimumNumberOfAlphaCharacters;

    private NullableInt32 _minimumNumberOfCharacters;

    private NullableInt32 _minimumNumberOfNumericCharacters;

    /// <summary>
    /// Initializes a new instance of the <see cref="PasswordRequirements"/> class.
    /// </summary>
    public PasswordRequirements()
    {
    }

    ///<summary>
    /// Initializes a new instance of the <see cref="PasswordRequirements"/> class.
    ///</summary>
    ///<param name="expirationWithoutChangeDays"></param>
    ///<param name="maximumTimesUsable"></param>
    ///<param name="minimumNumberOfCharacters"></param>
    ///<param name="minimumNumberOfAlphaCharacters"></param>
    ///<param name="minimumNumberOfNumericCharacters"></param>
    public PasswordRequirements(NullableInt32 expirationWithoutChangeDays, NullableInt32 maximumTimesUsable, NullableInt32 minimumNumberOfCharacters, NullableInt32 minimumNumberOfAlphaCharacters, NullableInt32 minimumNumberOfNumericCharacters)
    {
      _expirationWithoutChangeDays = expirationWithoutChangeDays;
      _maximumTimesUsable = maximumTimesUsable;
      _minimumNumberOfCharacters = minimumNumberOfCharacters;
      _minimumNumberOfAlphaCharacters = minimumNumberOfAlphaCharacters;
      _minimumNumberOfNumericCharacters = minimumNumberOfNumericCharacters;
    }

    /// <summary>
    /// Gets or sets the expiration without change days.
    /// </summary>
    /// <value>The expiration without change days.</value>
    public NullableInt32 ExpirationWithoutChangeDays
    {
      get
      {
        return _expirationWithoutChangeDays;
      }

      set
      {
        _expirationWithoutChangeDays = value;
      }
    }

    /// <summary>
    /// Gets or sets the number of times this password may be reused.
    /// </summary>
    /// <value>The maximum times usable.</value>
    public NullableInt32 MaximumTimesUsable
    {
      get
      {
        return _maximumTimesUsable;
      }

      set
      {
        _maximumTimesUsable = value;
      }
    }

    /// <summary>
    /// Gets or sets the minimum number of characters in the password.
    /// </summary>
    /// <value>The minimum number of characters.</value>
    public NullableInt32 MinimumNumberOfCharacters
    {
      get
      {
        return _minimumNumberOfCharacters;
      }

      set
      {
        _minimumNumberOfCharacters = value;
      }
    }

    /// <summary>
    /// Gets or sets the minimum number of alpha characters in the password.
    /// </summary>
    /// <value>The minimum number of alpha characters.</value>
    public NullableInt32 MinimumNumberOfAlphaCharacters
    {
      get
      {
        return _minimumNumberOfAlphaCharacters;
      }

      set
      {
        _minimumNumberOfAlphaCharacters = value;
      }
    }

    /// <summary>
    /// Gets or sets the minimum number of numeric characters in the password.
    /// </summary>
    /// <value>The minimum number of numeric characters.</value>
    public NullableInt32 MinimumNumberOfNumericCharacters
    {
      get
      {
        return _minimumNumberOfNumericCharacters;
      }

      set
      {
        _minimumNumberOfNumericCharacters = value;
      }
    }

    /// <summary>
    /// Gets the explanation for the password requirements.
    /// </summary>
    /// <returns></returns>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object", Justification = "Ignore")]
    public string GetExplanation()
    {
      // Lines appear in a fixed order: length, alphabetic, numeric, reuse, expiry. A newline goes
      // only between lines, never before the first one. Returns an empty string if no rule has a
      // value.
      StringBuilder sb = new StringBuilder();

      if (MinimumNumberOfCharacters.HasValue)
      {
        sb.AppendFormat("The minimum password length is {0}.", MinimumNumberOfCharacters.Value);
      }

      if (MinimumNumberOfAlphaCharacters.HasValue)
      {
        if (sb.Length > 0)
        {
          sb.Append(Environment.NewLine);
        }

        sb.AppendFormat("The password must contain at least {0} alphabetic character(s).", MinimumNumberOfAlphaCharacters.Value);
      }

      if (MinimumNumberOfNumericCharacters.HasValue)
      {
        if (sb.Length > 0)
        {
          sb.Append(Environment.NewLine);
        }

        sb.AppendFormat("The password must contain at least {0} numeric character(s).", MinimumNumberOfNumericCharacters.Value);
      }

      if (MaximumTimesUsable.HasValue)
      {
        if (sb.Length > 0)
        {
          sb.Append(Environment.NewLine);
        }

        sb.AppendFormat("A password may only be used {0} time(s) per user.", MaximumTimesUsable.Value);
      }

      if (ExpirationWithoutChangeDays.HasValue)
      {
        if (sb.Length > 0)
        {
          sb.Append(Environment.NewLine);
        }

        sb.AppendFormat("Your password will expire after {0} day(s).", ExpirationWithoutChangeDays.Value);
      }

      // Example: a minimum length of 8 and a minimum of 2 digits produce two lines, the length
      // line first and the numeric line second.
      return sb.ToString();
    }

    /// <summary>
    /// Gets the explanation for why the password may not be sufficient.
    /// </summary>
    /// <param name="password"></param>
    /// <returns></returns>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object", Justification = "Ignore")]
    public string GetExplanationForRequirementsFailure(string password)
    {
      // Only the length, numeric and alphabetic rules are checked here; the reuse and expiry rules
      // need history this class does not hold. An empty result means the password meets the
      // checked rules.
      StringBuilder sb = new StringBuilder();

      if (MinimumNumberOfCharacters.HasValue)
      {
        // A null password throws here or in the counting loops below, whenever any of these rules
        // has a value.
        if (password.Length < MinimumNumberOfCharacters.Value)
        {
          sb.AppendFormat("The minimum password length is {0}. Your new password is only {1} character(s).", MinimumNumberOfCharacters.Value, password.Length);
        }
      }

      if (MinimumNumberOfNumericCharacters.HasValue)
      {
        // Counts are taken per UTF-16 char, so Char.IsDigit also counts non-ASCII digits. For
        // example, "abc12" has 2 digits and 3 letters.
        int numCount = 0;
        for (int i = 0; i < password.Length; ++i)
        {
          if (Char.IsDigit(password, i))
          {
            ++numCount;
          }
        }

        // The numeric check comes before the alphabetic check here, which is the reverse of the
        // order used in GetExplanation.
        if (numCount < MinimumNumberOfNumericCharacters.Value)
        {
          if (sb.Length > 0)
          {
            sb.Append(Environment.NewLine);
          }

          sb.AppendFormat("The password must contain at least {0} numeric character(s). Your new password contains only {1} numeric character(s).", MinimumNumberOfNumericCharacters.Value, numCount);
        }
      }

      if (MinimumNumberOfAlphaCharacters.HasValue)
      {
        int alphaCount = 0;
        for (int i = 0; i < password.Length; ++i)
        {
          if (Char.IsLetter(password, i))
          {
            ++alphaCount;
          }
        }

        if (alphaCount < MinimumNumberOfAlphaCharacters.Value)
        {
          if (sb.Length > 0)
          {
            sb.Append(Environment.NewLine);
          }

          sb.AppendFormat("The password must contain at least {0} alphabetic character(s). Your new password contains only {1} alphabetic character(s).", MinimumNumberOfAlphaCharacters.Value, alphaCount);
        }
      }

      return sb.ToString();
    }
  }
}
