namespace QUAREVIA.Metadata.System.Provisioning.DB.Domain {
    /// <summary>
    /// This ENUM contains the authentication service's logout reason codes.
    /// </summary>
    public enum LogoutReasonCode : short {
        NormalLogoff = 0,
        ForcedLogoff = 1,
        LoginFailure = 2,
        SystemAborted = 3,
        Unknown = 4
    }
}
