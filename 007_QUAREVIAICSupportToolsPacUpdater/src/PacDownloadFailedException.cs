/*
 * Exception raised when a pac file could not be fetched, either because every retry attempt failed
 * or because a download did not finish within the updater's time limit.
 */
using System;
using System.Runtime.Serialization;

namespace QUAREVIA.ICSupportTools.PacUpdater
{
    [Serializable]
    public sealed class PacDownloadFailedException : Exception
    {
        public PacDownloadFailedException() { }
        public PacDownloadFailedException(string message) : base(message) { }
        public PacDownloadFailedException(string message, Exception innerException) : base(message, innerException) { }
        public PacDownloadFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
