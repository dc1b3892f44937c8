using QUAREVIA.News.Domain.DataContract.Collections;

namespace QUAREVIA.News.Service.CacheContract
{
    /// <summary>
    /// The news service as a news client's cache uses it: a session is opened, headlines are
    /// requested through it, and it is closed. Calls block until the service has answered.
    /// </summary>
    public interface IServiceFacade
    {
        /// <summary>
        /// Opens a session; throws when no news server accepts it.
        /// </summary>
        /// <param name="userName">Name the client logs in under.</param>
        /// <param name="password">Password; may be empty.</param>
        /// <param name="enablements">The news sources the client may see, separated by spaces.</param>
        void Login(string userName, string password, string enablements);

        /// <summary>
        /// Returns up to <paramref name="count"/> of the newest headlines of the category
        /// <paramref name="filter"/> (all categories when it is empty).
        /// </summary>
        IHeadlineCollection GetHeadlines(string filter, ushort count);

        /// <summary>
        /// Closes the session.
        /// </summary>
        void Logout();
    }
}
