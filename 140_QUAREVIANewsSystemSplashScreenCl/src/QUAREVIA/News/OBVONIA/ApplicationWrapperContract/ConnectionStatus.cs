namespace QUAREVIA.News.OBVONIA.ApplicationWrapperContract
{
    /// <summary>
    /// State of the connection to the news service, as a login manager reports it.
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>
        /// The session is established; requests can be sent through the service facade.
        /// </summary>
        csRestored,

        /// <summary>
        /// No session: the login failed or the connection was lost.
        /// </summary>
        csLost
    }
}
