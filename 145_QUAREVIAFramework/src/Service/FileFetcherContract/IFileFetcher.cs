namespace QUAREVIA.Framework.Service.FileFetcherContract
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Fetches files from servers on a schedule and reports the fetched ones.
    /// </summary>
    public interface IFileFetcher
    {
        /// <summary>
        /// Raised when a file has been fetched.
        /// </summary>
        event EventHandler<FileAvailableEventArgs> FileAvailable;

        /// <summary>
        /// The servers files are fetched from.
        /// </summary>
        ICollection<object> ServerInfo { get; }
    }
}
