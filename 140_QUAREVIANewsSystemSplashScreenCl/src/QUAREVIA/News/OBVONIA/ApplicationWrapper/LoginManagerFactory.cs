using QUAREVIA.News.OBVONIA.ApplicationWrapperContract;

namespace QUAREVIA.News.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// Gives the process's single news login manager.
    /// </summary>
    public static class LoginManagerFactory
    {
        private static readonly LoginManager _instance = new LoginManager();

        /// <summary>
        /// Returns the process's login manager.
        /// </summary>
        public static ILoginManager GetInstance()
        {
            return _instance;
        }
    }
}
