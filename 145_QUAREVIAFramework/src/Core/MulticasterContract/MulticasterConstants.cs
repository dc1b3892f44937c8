namespace QUAREVIA.Framework.Core.MulticasterContract
{
    /// <summary>
    /// Constants of the multicaster configuration.
    /// </summary>
    public static class MulticasterConstants
    {
        /// <summary>
        /// XML namespace of the multicaster configuration elements.
        /// </summary>
        public const string NamespaceUri = "http://www.quarevia.com/ComponentManager/MulticasterConfiguration";
    }
}
