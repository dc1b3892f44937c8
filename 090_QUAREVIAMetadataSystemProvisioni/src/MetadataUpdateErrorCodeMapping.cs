/*
 * Maps exception types to MetadataUpdateErrorCode values and back, using two dictionaries that the
 * static constructor fills once and that are only read afterwards. Unlike ErrorCodeMapping it
 * builds no exceptions. Base Exception is itself registered, to the same code GetCode returns for
 * an unknown type.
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

  /// <summary>
  /// Maps Exceptions to Error codes.
  /// </summary>
  public static class MetadataUpdateErrorCodeMapping
  {
    #region Private Static Fields

    /// <summary>
    /// Both tables are written together by addMapping with Add, so a repeated code or type fails
    /// the type initializer.
    /// </summary>
    private static readonly IDictionary<Type, MetadataUpdateErrorCode> _exceptionToCodeMapping;

    private static readonly IDictionary<MetadataUpdateErrorCode, Type> _codeToExceptionMapping;

    #endregion

    #region Constructors and Destructors

    static MetadataUpdateErrorCodeMapping()
    {
      _exceptionToCodeMapping = new Dictionary<Type, MetadataUpdateErrorCode>();
      _codeToExceptionMapping = new Dictionary<MetadataUpdateErrorCode, Type>();

      addMapping<QUAREVIAProvisioningDBException>(MetadataUpdateErrorCode.QuareviaMetadataSystemProvisioningDatabaseException);
      // Registering base Exception makes GetType(MetadataRunningError) return typeof(Exception).
      addMapping<Exception>(MetadataUpdateErrorCode.MetadataRunningError);
      addMapping<ArgumentException>(MetadataUpdateErrorCode.MetadataBadData);
      addMapping<NullReferenceException>(MetadataUpdateErrorCode.MetadataNeedData);
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <param name="code">The code.</param>
    /// <returns>Null if no match found otherwise type found</returns>
    public static Type GetType(MetadataUpdateErrorCode code)
    {
      Type result;

      if (_codeToExceptionMapping.TryGetValue(code, out result))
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
    /// MetadataRunningError if no match found otherwise code found
    /// </returns>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "type")]
    public static MetadataUpdateErrorCode GetCode(Type type)
    {
      MetadataUpdateErrorCode result;
      // Exact type match: ArgumentNullException is not ArgumentException itself, so it maps to
      // MetadataRunningError rather than MetadataBadData.
      if (_exceptionToCodeMapping.TryGetValue(type, out result))
      {
        return result;
      }

      // The same value is registered for base Exception, so an unmapped type and a plain Exception
      // give the same code.
      return MetadataUpdateErrorCode.MetadataRunningError;
    }

    /// <summary>
    /// Gets the code.
    /// </summary>
    /// <param name="ex">The exception.</param>
    /// <returns></returns>
    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Hack to get this moved over.")]
    public static MetadataUpdateErrorCode GetCode(Exception ex)
    {
      // A null ex throws NullReferenceException from GetType().
      return GetCode(ex.GetType());
    }

    #endregion

    #region Methods

    private static void addMapping<T>(MetadataUpdateErrorCode code)
      where T : Exception
    {
      addMapping(code, typeof(T));
    }

    private static void addMapping(MetadataUpdateErrorCode code, Type type)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(type, "type");
      // Same constructor-shape check as ErrorCodeMapping, although this class never instantiates
      // the registered types.
      QUAREVIAUtils.VerifyArgument(type.GetConstructor(Type.EmptyTypes) != null ||
                              type.GetConstructor(new[] { typeof(string) }) != null ||
                              type.GetConstructor(new[] { typeof(LoginSessionDescriptor[]) }) != null, "Exception {0} for code {1} should have a default of string constructor", type.Name, code);

      // Add throws on a repeated code or type, so each code maps to one type and each type to one
      // code.
      _codeToExceptionMapping.Add(code, type);
      _exceptionToCodeMapping.Add(type, code);
    }

    #endregion
  }
}
