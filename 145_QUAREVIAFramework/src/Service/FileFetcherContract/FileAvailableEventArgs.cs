namespace QUAREVIA.Framework.Service.FileFetcherContract
{
    using System;

    /// <summary>
    /// A fetched file.
    /// </summary>
    public class FileAvailableEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public FileAvailableEventArgs(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>Path of the fetched file.</summary>
        public string FileName { get; private set; }
    }
}
