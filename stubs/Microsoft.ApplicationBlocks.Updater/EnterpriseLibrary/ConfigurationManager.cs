// Stand-in for Enterprise Library's configuration manager
// (Microsoft.Practices.EnterpriseLibrary.Configuration), on which the Updater Application Block
// keeps its settings: it hands out the current configuration context.

namespace Microsoft.Practices.EnterpriseLibrary.Configuration
{
    /// <summary>
    /// Gives access to the configuration context of the application.
    /// </summary>
    public static class ConfigurationManager
    {
        private static readonly object _sync = new object();
        private static ConfigurationContext _currentContext;

        /// <summary>
        /// The context that holds the configuration read so far; a new one once the previous
        /// context has been disposed.
        /// </summary>
        public static ConfigurationContext GetCurrentContext()
        {
            lock (_sync)
            {
                if (_currentContext == null)
                {
                    _currentContext = new ConfigurationContext();
                }
                return _currentContext;
            }
        }

        /// <summary>
        /// Forgets <paramref name="context"/> if it is the current one.
        /// </summary>
        internal static void Release(ConfigurationContext context)
        {
            lock (_sync)
            {
                if (ReferenceEquals(_currentContext, context))
                {
                    _currentContext = null;
                }
            }
        }
    }
}
