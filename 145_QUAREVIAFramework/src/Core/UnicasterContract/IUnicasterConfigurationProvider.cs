namespace QUAREVIA.Framework.Core.UnicasterContract
{
    using System.Collections.Generic;

    /// <summary>
    /// Supplies unicaster arguments (proxy, DNS cache) from the application's environment.
    /// </summary>
    public interface IUnicasterConfigurationProvider
    {
        /// <summary>
        /// The arguments by name.
        /// </summary>
        IDictionary<string, string> GetUnicasterArguments();
    }
}
