namespace QUAREVIA.Framework.Interop.DotNetFrameworkContract
{
    /// <summary>
    /// Process-wide environment of the .NET components: the host's folders and network settings.
    /// The hosting program sets them at start-up (e.g. from its command line); an unset value is null.
    /// </summary>
    public static class DomainEnvironment
    {
        /// <summary>
        /// Folder of the host's configuration files.
        /// </summary>
        public static string ConfigDirectory { get; set; }

        /// <summary>
        /// Folder of the log files.
        /// </summary>
        public static string LogDirectory { get; set; }

        /// <summary>
        /// The user's private folder (quarevia.ini, preferences).
        /// </summary>
        public static string PrivateDirectory { get; set; }

        /// <summary>
        /// The shared public folder.
        /// </summary>
        public static string PublicDirectory { get; set; }

        /// <summary>
        /// Folder of temporary and cache files.
        /// </summary>
        public static string TempDirectory { get; set; }

        /// <summary>
        /// Proxy settings as an XML document whose child elements carry <c>name</c> and <c>value</c> attributes, or null.
        /// </summary>
        public static string ProxySettings { get; set; }

        /// <summary>
        /// DNS cache settings as an XML document whose child elements carry <c>name</c> and <c>value</c> attributes, or null.
        /// </summary>
        public static string DNSCacheSettings { get; set; }
    }
}
