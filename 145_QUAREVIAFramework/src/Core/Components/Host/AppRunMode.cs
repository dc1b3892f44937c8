namespace QUAREVIA.Framework.Core.Components.Host
{
    /// <summary>
    /// How an application host runs.
    /// </summary>
    public enum AppRunMode
    {
        /// <summary>
        /// Console run (command-line switch <c>/console</c>): the caption is shown and Enter stops
        /// the application.
        /// </summary>
        Normal,

        /// <summary>
        /// Run in the user's desktop session without a console.
        /// </summary>
        Desktop,

        /// <summary>
        /// Run as a Windows service.
        /// </summary>
        Service
    }
}
