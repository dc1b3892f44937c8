// Stand-in for Coversant.SoapBox.Core.ConnectionCloseReason (Coversant.SoapBox): why a session's
// stream closed, as Session.StreamCloseEvent reports it.

namespace Coversant.SoapBox.Core
{
    /// <summary>
    /// Why a stream closed.
    /// </summary>
    public enum ConnectionCloseReason
    {
        /// <summary>Closed on purpose: by CloseStream, or a finished bytestream.</summary>
        Normal,

        /// <summary>Closed by the server, or the connection failed.</summary>
        Error
    }
}
