/*
 * Translates between ProvisioningErrorCode values and exception types in both directions, and
 * builds exception instances from a code. The static constructor fills two dictionaries once,
 * through addMapping, before any public member runs; GetType and GetCode only read them
 * afterwards. CreateException resolves a code to a type with GetType, then tries constructors by
 * reflection through instantiate and getTypes, choosing the constructor shape from the arguments
 * it was given. It logs the exception it builds and returns it without throwing it.
 */
namespace QUAREVIA.Metadata.System.Provisioning.WSContract
{
  using global::System;
  using global::System.Collections.Generic;
  using global::System.Diagnostics.CodeAnalysis;
  using global::System.Reflection;

  using QUAREVIA.Framework.Core.Utility;
  using QUAREVIA.Metadata.Service.ProvisioningContract;
  using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
  using QUAREVIA.Metadata.Service.ProvisioningContract.Login;
  using QUAREVIA.Metadata.Service.ProvisioningContract.MessageSender;

  using QUAREVIA.Framework.Core.ComponentsContract;

  public class ErrorCodeMapping
  {
    /// <summary>
    /// Code-to-type table; each code appears at most once because addMapping fills it with
    /// Dictionary.Add.
    /// </summary>
    private static IDictionary<ProvisioningErrorCode, Type> _codeToException;
    /// <summary>
    /// Reverse table, filled in the same addMapping call, so each entry here mirrors one pair in
    /// _codeToException.
    /// </summary>
    private static IDictionary<Type, ProvisioningErrorCode> _exceptionToCode;

    /// <summary>
    /// Runs once before the class is first used. A repeated code or type in this list makes
    /// Dictionary.Add throw, which fails the type initializer so that every later use of
    /// ErrorCodeMapping throws TypeInitializationException.
    /// </summary>
    static ErrorCodeMapping()
    {
      _codeToException = new Dictionary<ProvisioningErrorCode, Type>();
      _exceptionToCode = new Dictionary<Type, ProvisioningErrorCode>();

      addMapping<MaxLoginsExceededException>(ProvisioningErrorCode.MaxLoginsExceeded);
      addMapping<InvalidUserNameOrPasswordException>(ProvisioningErrorCode.InvalidUserNameOrPassword);
      addMapping<UserNotFoundException>(ProvisioningErrorCode.UserNotFound);
      addMapping<AlreadyLoggedInException>(ProvisioningErrorCode.AlreadyLoggedIn);
      addMapping<SystemNotFoundException>(ProvisioningErrorCode.SystemNotFound);
      addMapping<SystemTypeNotFoundException>(ProvisioningErrorCode.SystemTypeNotFound);
      addMapping<NotAuthorizedException>(ProvisioningErrorCode.NotAuthorized);
      addMapping<SessionNotFoundException>(ProvisioningErrorCode.SessionNotFound);
      addMapping<SessionNotActiveException>(ProvisioningErrorCode.SessionNotActive);

      addMapping<ConfigurationXMLException>(ProvisioningErrorCode.ConfigXMLError);
      addMapping<QUAREVIAProvisioningDBException>(ProvisioningErrorCode.QuareviaMetadataSystemProvisioningDatabaseException);
      addMapping<VersionNotFoundException>(ProvisioningErrorCode.VersionNotFound);
      addMapping<PasswordRequirementsNotMetException>(ProvisioningErrorCode.PasswordRequirementsNotMet);
      addMapping<PasswordUsedMaximumTimesAllowedException>(ProvisioningErrorCode.PasswordUsedMaximumTimesAllowed);
      addMapping<PasswordChangeNeededException>(ProvisioningErrorCode.PasswordChangeNeeded);
      addMapping<UnableToChangeMetadataPasswordException>(ProvisioningErrorCode.UnableToChangeMetadataPassword);
      addMapping<VersionNotActiveException>(ProvisioningErrorCode.VersionNotActive);
      addMapping<SoftwareLocationNotSpecifiedException>(ProvisioningErrorCode.SoftwareLocationNotSpecified);
      addMapping<ServiceDisabledException>(ProvisioningErrorCode.ServiceDisabled);
      addMapping<UserNotActiveException>(ProvisioningErrorCode.UserNotActive);
      addMapping<SeatNotActiveException>(ProvisioningErrorCode.SeatNotActive);
      addMapping<DuplicateUserNameException>(ProvisioningErrorCode.DuplicateUserName);
      addMapping<OldPasswordEnteredException>(ProvisioningErrorCode.OldPasswordEntered);
      addMapping<SessionAlreadyDetachedException>(ProvisioningErrorCode.SessionAlreadyDetached);
      addMapping<SessionAlreadyAttachedException>(ProvisioningErrorCode.SessionAlreadyAttached);
      addMapping<NewPasswordNotActuallyNewException>(ProvisioningErrorCode.NewPasswordNotActuallyNew);

      addMapping<SystemCanNotBeAutoRegisteredException>(ProvisioningErrorCode.SystemCanNotBeAutoRegistered);
      addMapping<RetransmissionRequestNotFoundException>(ProvisioningErrorCode.RetransmissionRequestNotFoundException);
      addMapping<UnableToDeserializeMessageException>(ProvisioningErrorCode.UnableToDeserializeMessage);
      addMapping<UnableToSendMessageException>(ProvisioningErrorCode.UnableToSendMessage);
      addMapping<WebServiceInternalException>(ProvisioningErrorCode.WebServiceInternalError);
      addMapping<TaskNotFoundException>(ProvisioningErrorCode.TaskNotFound);
      addMapping<ComponentConfigurationException>(ProvisioningErrorCode.ComponentConfigurationError);
    }

    /// <summary>
    /// Registers one pair after checking that the type has a public constructor of one of the three
    /// shapes CreateException can call: no arguments, one string, or one LoginSessionDescriptor[].
    /// The code only appears in the check's message.
    /// </summary>
    private static void addMapping(ProvisioningErrorCode code, Type type)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(type, "type");
      QUAREVIAUtils.VerifyArgument(type.GetConstructor(Type.EmptyTypes) != null ||
                              type.GetConstructor(new[] { typeof(string) }) != null ||
                              type.GetConstructor(new[] { typeof(LoginSessionDescriptor[]) }) != null, "Exception {0} for code {1} should have a default of string constructor", type.Name, code);

      // Add rather than the indexer, so a repeated code or type throws instead of replacing an
      // earlier pair.
      _codeToException.Add(code, type);
      _exceptionToCode.Add(type, code);
    }

    /// <summary>
    /// The Exception constraint keeps non-exception types out of the tables at compile time.
    /// </summary>
    private static void addMapping<T>(ProvisioningErrorCode code)
      where T : Exception
    {
      addMapping(code, typeof(T));
    }

    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <param name="code">The code.</param>
    /// <returns>Null if no match found otherwise type found</returns>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
    public static Type GetType(ProvisioningErrorCode code)
    {
      Type result;

      // A code with no registered type, such as SystemError, yields null, and CreateException then
      // uses its defaultException argument.
      if (_codeToException.TryGetValue(code, out result))
      {
        return result;
      }

      return null;
    }

    /// <summary>
    /// Gets the code.
    /// </summary>
    /// <param name="type">Exception type.</param>
    /// <returns>
    /// SystemError if no match found otherwise code found
    /// </returns>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
    public static ProvisioningErrorCode GetCode(Type type)
    {
      ProvisioningErrorCode result;
      // Matching is on the exact type, not on inheritance: a class derived from a mapped
      // exception, like any unmapped type, returns SystemError. A null type makes TryGetValue
      // throw ArgumentNullException.
      if (_exceptionToCode.TryGetValue(type, out result))
      {
        return result;
      }

      return ProvisioningErrorCode.SystemError;
    }

    /// <summary>
    /// Gets the code.
    /// </summary>
    /// <param name="ex">The exception.</param>
    /// <returns></returns>
    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Hack to get this moved over.")]
    public static ProvisioningErrorCode GetCode(Exception ex)
    {
      // Uses the runtime type of ex, so a null ex throws NullReferenceException here.
      return GetCode(ex.GetType());
    }

    /// <summary>
    /// Creates the exception.
    /// </summary>
    /// <param name="code">The code.</param>
    /// <param name="defaultException">The default exception.</param>
    /// <param name="activeLoginSessions">The active login sessions.</param>
    /// <param name="message">The message.</param>
    /// <returns></returns>
    public static Exception CreateException(ProvisioningErrorCode code, Type defaultException, LoginSessionDescriptor[] activeLoginSessions, string message)
    {
      // Example: MaxLoginsExceeded resolves to MaxLoginsExceededException, while SystemError has
      // no entry and resolves to defaultException.
      Type exceptionType = GetType(code) ?? defaultException;

      Exception newException = null;
      // The session-array constructor is tried whenever sessions are supplied; if the type has
      // none, instantiate returns null and the message-based attempts below run without the
      // sessions.
      if (activeLoginSessions != null)
      {
        newException = (Exception)instantiate(exceptionType, new object[] { activeLoginSessions });
      }

      if (newException == null)
      {
        // With no message, the parameterless constructor is preferred. The string fallback then
        // passes an empty string, since a null argument would make getTypes throw.
        if (string.IsNullOrEmpty(message))
        {
          newException = (Exception)instantiate(exceptionType);
          if (newException == null)
          {
            newException = (Exception)instantiate(exceptionType, new object[] { message ?? string.Empty });
          }
        }
        else
        {
          // A non-empty message prefers the string constructor and falls back to the parameterless
          // one, which leaves the message out of the exception.
          newException = (Exception)instantiate(exceptionType, new object[] { message });
          if (newException == null)
          {
            newException = (Exception)instantiate(exceptionType);
          }
        }
      }

      // Reached with null only when the type has none of the constructor shapes tried above.
      QUAREVIAUtils.Verify(newException != null, "Could not instantiate exception {0}", exceptionType);
      // Each exception built here is logged with its own Message before it is returned; the caller
      // decides whether to throw it.
      Log.Error(newException, newException.Message);

      return newException;
    }

    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    private static object instantiate(Type type, params object[] parameters)
    {
      // The signature comes from the arguments' runtime types, so GetConstructor needs a public
      // constructor with exactly those parameter types; with no arguments the array is empty and
      // the parameterless constructor is looked up.
      ConstructorInfo constructorInfo = type.GetConstructor(getTypes(parameters));
      if (constructorInfo == null)
      {
        return null;
      }

      // If the constructor itself throws, Invoke wraps that in a TargetInvocationException.
      return constructorInfo.Invoke(parameters);
    }

    private static Type[] getTypes(object[] objects)
    {
      Type[] types = new Type[objects.Length];

      for (int i = 0; i < objects.Length; i++)
      {
        // Example: new object[] { "x" } yields { typeof(string) }.
        types[i] = objects[i].GetType();
      }

      return types;
    }
  }
}
