namespace QUAREVIA.Metadata.Service.LoginContract
{
    /// <summary>
    /// Credentials of the signed-in user, handed to components that log in to other services.
    /// </summary>
    public interface ILoginInformation
    {
        /// <summary>Gets the user name.</summary>
        string UserName { get; }

        /// <summary>Gets the password.</summary>
        string Password { get; }
    }
}
