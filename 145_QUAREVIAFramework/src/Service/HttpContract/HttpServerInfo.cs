namespace QUAREVIA.Framework.Service.HttpContract
{
    /// <summary>
    /// Settings of downloads from an HTTP server.
    /// </summary>
    public class HttpServerInfo
    {
        /// <summary>Size of the download buffer in bytes.</summary>
        public int DownloadBufferSize { get; set; }

        /// <summary>Timeout in milliseconds.</summary>
        public int TimeOut { get; set; }
    }
}
