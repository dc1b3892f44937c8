using System;
using QUAREVIA.News.Service.CacheContract;

namespace QUAREVIA.News.OBVONIA.ApplicationWrapperContract
{
    /// <summary>
    /// Session of a news client with the news service: <see cref="Start"/> makes it wait for the
    /// service's facade, <see cref="Login"/> opens the session and reports the result through the
    /// connection status event, <see cref="Logout"/> ends the session and <see cref="Stop"/> lets
    /// the facade go.
    /// </summary>
    public interface ILoginManager
    {
        /// <summary>
        /// The facade of the news service while a session is active; null otherwise.
        /// </summary>
        IServiceFacade ServiceFacade { get; }

        /// <summary>
        /// Whether a session is active.
        /// </summary>
        bool IsSessionActive { get; }

        /// <summary>
        /// Starts waiting for the news service's facade.
        /// </summary>
        void Start();

        /// <summary>
        /// Lets the facade go.
        /// </summary>
        void Stop();

        /// <summary>
        /// Opens a session in the background; the outcome is reported as
        /// <see cref="ConnectionStatus.csRestored"/> or <see cref="ConnectionStatus.csLost"/>.
        /// </summary>
        /// <param name="userName">Name the client logs in under.</param>
        /// <param name="password">Password; may be empty.</param>
        /// <param name="enablements">The news sources the client may see, separated by spaces.</param>
        void Login(string userName, string password, string enablements);

        /// <summary>
        /// Ends the session.
        /// </summary>
        void Logout();

        /// <summary>
        /// Adds a handler of connection status changes.
        /// </summary>
        void SubscribeToConnectionStatusChangedEvent(EventHandler<ConnectionStatusChangedEventArgs> handler);

        /// <summary>
        /// Removes a handler of connection status changes.
        /// </summary>
        void UnSubscribeToConnectionStatusChangedEvent(EventHandler<ConnectionStatusChangedEventArgs> handler);
    }
}
