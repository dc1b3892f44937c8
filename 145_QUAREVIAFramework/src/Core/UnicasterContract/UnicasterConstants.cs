namespace QUAREVIA.Framework.Core.UnicasterContract
{
    /// <summary>
    /// Constants of the unicaster configuration.
    /// </summary>
    public static class UnicasterConstants
    {
        /// <summary>
        /// XML namespace of the unicaster configuration elements.
        /// </summary>
        public const string NamespaceUri = "http://www.quarevia.com/ComponentManager/UnicasterConfiguration";
    }
}
