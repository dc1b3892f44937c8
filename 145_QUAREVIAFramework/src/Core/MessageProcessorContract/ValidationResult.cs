namespace QUAREVIA.Framework.Core.MessageProcessorContract
{
    /// <summary>
    /// Result of the validation of a client login session.
    /// </summary>
    public enum ValidationResult
    {
        /// <summary>Valid.</summary>
        Valid,

        /// <summary>The session is valid.</summary>
        SessionValid,

        /// <summary>The session is valid and verified with the authentication service.</summary>
        SessionVerified
    }
}
