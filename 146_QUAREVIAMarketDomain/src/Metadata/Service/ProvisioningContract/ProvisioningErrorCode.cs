namespace QUAREVIA.Metadata.Service.ProvisioningContract
{
    /// <summary>
    /// Outcome of a provisioning web service call. Every code except <see cref="NoError"/> stands
    /// for one provisioning exception (see the web service contract's error code mapping).
    /// </summary>
    public enum ProvisioningErrorCode
    {
        /// <summary>The call succeeded.</summary>
        NoError = 0,

        /// <summary>An error with no more specific code.</summary>
        SystemError,

        MaxLoginsExceeded,
        InvalidUserNameOrPassword,
        UserNotFound,
        AlreadyLoggedIn,
        SystemNotFound,
        SystemTypeNotFound,
        NotAuthorized,
        SessionNotFound,
        SessionNotActive,
        ConfigXMLError,
        QuareviaMetadataSystemProvisioningDatabaseException,
        VersionNotFound,
        PasswordRequirementsNotMet,
        PasswordUsedMaximumTimesAllowed,
        PasswordChangeNeeded,
        UnableToChangeMetadataPassword,
        VersionNotActive,
        SoftwareLocationNotSpecified,
        ServiceDisabled,
        UserNotActive,
        SeatNotActive,
        DuplicateUserName,
        OldPasswordEntered,
        SessionAlreadyDetached,
        SessionAlreadyAttached,
        NewPasswordNotActuallyNew,
        SystemCanNotBeAutoRegistered,
        RetransmissionRequestNotFoundException,
        UnableToDeserializeMessage,
        UnableToSendMessage,
        WebServiceInternalError,
        TaskNotFound,
        ComponentConfigurationError,
    }
}
